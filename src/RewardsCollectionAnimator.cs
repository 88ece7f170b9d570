/*
 * Gathers reward fly-in requests made during a frame and plays them together as one animation
 * batch. Callers fill the public lists or pass a value to a Collect method, which sets a per-group
 * flag plus canLateUpdate; the next LateUpdate builds a child object carrying a
 * RewardsCollectionAnimationClip, hands it every flagged group with a start delay, clears the
 * flags and schedules the clip's finish callback. OnClipFinished then destroys that clip and hides
 * the input blocker once no clip is left. A shared instance is built from a prefab on first
 * access.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UI;

public class RewardsCollectionAnimator : MonoBehaviour
{
    private const string collectPrefab = "Prefab/UI/Common/RewardsCollection";

    public Transform itemsRoot;
    public Transform xpRoot;
    public Transform powerRoot;
    public Transform resRoot;
    public Transform scoreRoot;

    public Transform itemsEnd;
    public Transform itemsTLEnd;
    public Transform xpEnd;
    public Transform powerEnd;
    public Transform resEnd;
    public Transform scoreEnd;

    public Transform blessRoot;
    public Transform blessEnd;

    public Transform sevenDayPointRoot;
    public Transform sevenDayPointEnd;

    public Transform gloryPointRoot;
    public Transform gloryPointEnd;

    public Transform iapPointRoot;
    public Transform iapPointEnd;

    public GameObject blocker;

    private static RewardsCollectionAnimator _instance;
    /// <summary>
    /// Lazily loads the prefab, clones it under the UI overlay camera and keeps its
    /// RewardsCollectionAnimator; later calls return that same object until it is destroyed.
    /// </summary>
    public static RewardsCollectionAnimator Instance
    {
        get
        {

            if (_instance == null)
            {
                var prefab = AssetManager.Instance.HandyLoad(collectPrefab, null) as GameObject;
                _instance = Utils.DuplicateGOB(prefab, UI.UIManager.inst.ui2DOverlayCamera.transform, true).GetComponent<RewardsCollectionAnimator>();
                // The clone starts with its blocker hidden until a batch asks for it.
                _instance.blocker.SetActive(false);
                if (null == _instance)
                    throw new System.ArgumentException("RewardsCollectionAnimator hasn't been created yet.");
            }

            return _instance;
        }
    }
    /// <summary>
    /// Shared by every group in a batch; the last Collect call before LateUpdate that takes
    /// showBlocker decides it for the whole batch.
    /// </summary>
    private bool needBlocker;

    [HideInInspector]
    public List<ItemRewardInfo.Data> items = new List<ItemRewardInfo.Data>();

    [HideInInspector]
    public List<ResRewardsInfo.Data> Ress = new List<ResRewardsInfo.Data>(5);

    [HideInInspector]
    public List<Item2RewardInfo.Data> items2 = new List<Item2RewardInfo.Data>();

    [HideInInspector]
    public List<Item2RewardInfo.Data> itemsTL = new List<Item2RewardInfo.Data>();

    /// <summary>
    /// Single values waiting for the next batch; they are copied into the clip when it is built.
    /// </summary>
    private int mXP;
    private int mPower;
    private long mBlessing;
    private long mSevenDayPoints;
    private string mIapPackageIcon;

    [HideInInspector]
    public List<RewardScoreInfo.Data> scores = new List<RewardScoreInfo.Data>();
    int mGlory;

    /// <summary>
    /// spreadTime, holdTime, foldTime and gapTime set the batch length computed in LateUpdate.
    /// </summary>
    public float spreadTime = 1.0f;
    public float holdTime = 0.5f;
    public float foldTime = 1.0f;
    public float delayTime = 0.2f;
    public float flyTime = 0.2f;
    public int maxnuminoneline = 4;
    public float gapTime = 2.0f;
    public float itemGapX = 300.0f;
    public float itemGapY = 300.0f;
    public float resGapX = 300.0f;
    public float resGapY = 300.0f;

    /// <summary>
    /// Set by any Collect call that queues something; LateUpdate clears it and starts one clip for
    /// everything queued since the last batch.
    /// </summary>
    bool canLateUpdate = false;
    bool needCollectItem = false;
    bool needCollectItem2 = false;
    bool needCollectItemTL = false;
    bool needCollectXP = false;
    bool needCollectPower = false;
    bool needCollectBlessing = false;
    bool needCollectCoin = false;
    bool needCollectScore = false;
    bool needCollectSevenDayPoint = false;
    bool needCollectIapPackage = false;
    bool needCollectGlory = false;
    bool needCollectRes = false;
    /// <summary>
    /// Empties the pending lists without resetting the flags; a group already queued still starts,
    /// with its list as it stands at LateUpdate.
    /// </summary>
    public void Clear()
    {
        items.Clear();
        items2.Clear();
        itemsTL.Clear();
        Ress.Clear();
        scores.Clear();
    }
    public void LateUpdate()
    {
        // Runs after every Update in the frame, so all Collect calls made during that frame's
        // Updates land in the same batch.
        if (canLateUpdate)
        {
            canLateUpdate = false;
            // Each batch gets its own clip object, so a new batch can start while an earlier one
            // is still animating.
            GameObject clipObject = new GameObject("messi");
            clipObject.transform.parent = this.transform;
            clipObject.transform.localScale = Vector3.one;
            RewardsCollectionAnimationClip clip = clipObject.AddComponent<RewardsCollectionAnimationClip>();
            clip.onAllCollectFinished += OnClipFinished;
			blocker.SetActive(needBlocker);

            // Counts the groups started. List-based groups start gapTime * startedGroups later to
            // stagger them, while single-value groups start at once.
            int startedGroups = 0;

            // Single-value groups copy the stored value into the clip and start at delay 0; they
            // still count toward startedGroups, delaying the list groups after them.
            if (needCollectXP)
            {
                clip.mXP = mXP;
                clip.StartCoroutine(clip.BeginCollectXP(0));
                startedGroups++;
                needCollectXP = false;
            }

            if (needCollectPower)
            {
                clip.mPower = mPower;
                clip.StartCoroutine(clip.BeginCollectPower(0));
                startedGroups++;
                needCollectPower = false;
            }

            if (needCollectBlessing)
            {
                clip.mBlessing = mBlessing;
                clip.StartCoroutine(clip.BeginCollectBlessing(0));
                startedGroups++;
                needCollectBlessing = false;
            }

            if (needCollectSevenDayPoint)
            {
                clip.mSevenDayPoints = mSevenDayPoints;
                clip.StartCoroutine(clip.BeginCollectSevenDayPoints(0));
                startedGroups++;
                needCollectSevenDayPoint = false;
            }

            if (needCollectIapPackage)
            {
                clip.iapPackageIcon = mIapPackageIcon;
                clip.StartCoroutine(clip.BeginCollectIapPackage(0));
                startedGroups++;
                needCollectIapPackage = false;
            }

            if (needCollectItem)
            {
                clip.items = items;
                // With XP queued and gapTime 2, items start after 2 s; if Ress is also queued, it
                // starts after 4 s.
                clip.StartCoroutine(clip.BeginCollectItem(gapTime * startedGroups));
                startedGroups++;
                needCollectItem = false;
                // The list object now belongs to the clip, so a fresh list takes its place and
                // later additions go to the next batch instead of the running clip.
                items = new List<ItemRewardInfo.Data>();
            }

            if (needCollectItem2)
            {
                clip.items2 = items2;
                clip.StartCoroutine(clip.BeginCollectItem2(gapTime * startedGroups));
                startedGroups++;
                needCollectItem2 = false;
                items2 = new List<Item2RewardInfo.Data>();
            }

            if (needCollectItemTL)
            {
                clip.itemsTL = itemsTL;
                clip.StartCoroutine(clip.BeginCollectItemTL(gapTime * startedGroups));
                startedGroups++;
                needCollectItemTL = false;
                itemsTL = new List<Item2RewardInfo.Data>();
            }

            if (needCollectRes)
            {
                clip.Ress = Ress;
                clip.StartCoroutine(clip.BeginCollectRes(gapTime * startedGroups));
                startedGroups++;
                needCollectRes = false;
                Ress = new List<ResRewardsInfo.Data>();
            }

            // Coins carry no amount here; the clip's coroutine gets only a delay.
            if (needCollectCoin)
            {
                clip.StartCoroutine(clip.BeginCollectCoins(0));
                startedGroups++;
                needCollectCoin = false;
            }

            if (needCollectScore)
            {
                clip.scores = scores;
                clip.StartCoroutine(clip.BeginCollectScore(gapTime * startedGroups));
                startedGroups++;
                needCollectScore = false;
                scores = new List<RewardScoreInfo.Data>();
            }

            if (needCollectGlory)
            {
                clip.mGlory = mGlory;
                clip.StartCoroutine(clip.BeginCollectGlory(0));
                startedGroups++;
                needCollectGlory = false;
            }

            // With the defaults and startedGroups = 3: 2 * 2 + 1 + 0.5 + 1 + 0.5 = 7.0 s. The finish
            // callback then fires, which hides the blocker and destroys the clip.
            float endTime = (startedGroups - 1) * gapTime + spreadTime + holdTime + foldTime + 0.5f;
            clip.StartCoroutine(clip.InvokeFinishCallback(endTime));
        }
    }

    /// <summary>
    /// Runs when a clip finishes. Detaches and destroys the clip object, hides the blocker once no
    /// other clip is still playing, and removes leftover children named "canbedelete".
    /// </summary>
    void OnClipFinished(GameObject clipObject)
    {
        // Destroy is deferred to the end of the frame, so detaching first keeps this clip out of
        // the child search below.
        clipObject.transform.parent = null;
        GameObject.Destroy(clipObject);
        if (GetComponentInChildren<RewardsCollectionAnimationClip>() == null)
            blocker.SetActive(false);

        // Because Destroy is deferred, childCount and the child indices stay unchanged while the
        // loop removes matching children.
        for (int i = 0; i < this.transform.childCount; i++)
        {
            var child = this.transform.GetChild(i);
            if ("canbedelete" == child.name)
            {
                child.gameObject.SetActive(false);
                GameObject.Destroy(child.gameObject);
            }
        }
    }
    public bool NeedBlocker { get { return needBlocker; } }
    /// <summary>
    /// Does nothing when the list is empty; otherwise the filled list plays in the next LateUpdate.
    /// CollectItems2, CollectItemsTL, CollectScore and CollectResource follow the same pattern.
    /// </summary>
    public void CollectItems(bool showBlocker = true)
    {
        if (items.Count == 0)
            return;
        canLateUpdate = true;
        this.needCollectItem = true;
        this.needBlocker = showBlocker;
    }

    public void CollectItems2(bool showBlocker = true)
    {
        if (items2.Count == 0)
            return;
        canLateUpdate = true;
        this.needCollectItem2 = true;
        this.needBlocker = showBlocker;
    }

    public void CollectItemsTL(bool showBlocker = true)
    {
        if (itemsTL.Count == 0)
            return;
        canLateUpdate = true;
        this.needCollectItemTL = true;
        this.needBlocker = showBlocker;
    }

    public void CollectScore(bool showBlocker = true)
    {
        if (scores.Count == 0)
            return;
        canLateUpdate = true;
        this.needCollectScore = true;
        this.needBlocker = showBlocker;
    }

    /// <summary>
    /// A zero amount queues nothing; CollectPower and CollectGlory follow the same rule.
    /// </summary>
    public void CollectXP(int xp, bool showBlocker = true)
    {
        if (xp == 0)
            return;
        this.mXP = xp;
        canLateUpdate = true;
        this.needCollectXP = true;
        this.needBlocker = showBlocker;
    }

    public void CollectPower(int power, bool showBlocker = true)
    {
        if (power == 0)
            return;
        this.mPower = power;
        canLateUpdate = true;
        this.needCollectPower = true;
        this.needBlocker = showBlocker;
    }

    /// <summary>
    /// Unlike XP, a blessing of 0 is still queued and animated.
    /// </summary>
    public void CollectBlessing(long blessing, bool showBlocker = true)
    {
        this.mBlessing = blessing;
        canLateUpdate = true;
        this.needCollectBlessing = true;
        this.needBlocker = showBlocker;
    }

    public void CollectSevenDayPoints(long points, bool showBlocker = true)
    {
        mSevenDayPoints = points;
        canLateUpdate = true;
        needCollectSevenDayPoint = true;
        this.needBlocker = showBlocker;
    }

    public void CollectIapPackage(string iconPath, bool showBlocker = true)
    {
        mIapPackageIcon = iconPath;
        canLateUpdate = true;
        needCollectIapPackage = true;
        this.needBlocker = showBlocker;

        // When IAPHUD exposes a transform, it replaces iapPointEnd as the fly-in target.
        if(null != IAPHUD.iapTrans)
        {
            iapPointEnd = IAPHUD.iapTrans;
        }
    }

    public void CollectResource(bool showBlocker = true)
    {
        if (Ress.Count == 0)
            return;
        canLateUpdate = true;
        this.needCollectRes = true;
        this.needBlocker = showBlocker;
    }

    /// <summary>
    /// Takes no blocker choice, so the batch uses whatever needBlocker was last set to.
    /// </summary>
    public void CollectCoins()
    {
        canLateUpdate = true;
        needCollectCoin = true;
    }

    public void CollectGlory(int glory, bool showBlocker = true)
    {
        if (glory == 0)
            return;
        this.mGlory = glory;
        canLateUpdate = true;
        this.needCollectGlory = true;
        this.needBlocker = showBlocker;
    }
    /// <summary>
    /// Maps a resource key to its reward entry, matching "food", "wood", "ore", "silver" or "steel"
    /// exactly and case-sensitively; any other key yields null.
    /// </summary>
    internal ResRewardsInfo.Data GetRRID(KeyValuePair<string, int> resource)
    {
        if ("food" == resource.Key)
            return new ResRewardsInfo.Data()
            {
                count = resource.Value,
                rt = ResRewardsInfo.ResType.Food,
            };

        if ("wood" == resource.Key)
            return new ResRewardsInfo.Data()
            {
                count = resource.Value,
                rt = ResRewardsInfo.ResType.Wood
            };

        if ("ore" == resource.Key)
            return new ResRewardsInfo.Data()
            {
                count = resource.Value,
                rt = ResRewardsInfo.ResType.Ore
            };

        if ("silver" == resource.Key)
            return new ResRewardsInfo.Data()
            {
                count = resource.Value,
                rt = ResRewardsInfo.ResType.Silver
            };

        if ("steel" == resource.Key)
            return new ResRewardsInfo.Data()
            {
                count = resource.Value,
                rt = ResRewardsInfo.ResType.Steel
            };
        return null;
    }


    /// <summary>
    /// Builds an item reward entry from an icon path and count without adding it to items.
    /// </summary>
    internal ItemRewardInfo.Data GetIRID(string imagePath, int count)
    {
        return new ItemRewardInfo.Data()
        {
            icon = imagePath,
            count = count
        };
    }

}
