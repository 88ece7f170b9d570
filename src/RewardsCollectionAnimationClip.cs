/*
 * Plays the on-screen animations that show rewards flying from a reward panel to their HUD
 * counters. Each reward kind has a public BeginCollect coroutine that waits a delay and then asks
 * AssetManager to load that kind's prefab asynchronously. On a successful load, the callback
 * clones the prefab under this object's parent and starts a Play coroutine. List kinds (items,
 * scores, resources) lay the clones out with Utils.ArrangePositionMode2, spread them out, hold,
 * and then fold them into an end anchor. The first clone's fold tween sends a completion message
 * that destroys every clone, clears and nulls the data list, and raises the matching listener.
 * Single-value kinds move one label or a fly effect to an anchor and then clean up; all timings
 * and anchors come from RewardsCollectionAnimator.Instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using System;

public class RewardsCollectionAnimationClip : MonoBehaviour
{
    /// <summary>
    /// Item data for the CollectedItem prefab. It is read when the load callback fires, not when
    /// BeginCollectItem starts, and OnItemCollectComplete clears it and sets it to null, so it must
    /// be reassigned before another round.
    /// </summary>
    [HideInInspector]
    public List<ItemRewardInfo.Data> items = null;
    /// <summary>
    /// items, items2 and itemsTL share itemsGO and itemsPos, and each one's completion handler
    /// destroys every clone in itemsGO. Run at most one of these three kinds at a time.
    /// </summary>
    public List<Item2RewardInfo.Data> items2 = null;
    public List<Item2RewardInfo.Data> itemsTL = null;
    /// <summary>
    /// Score data for the CollectedScore prefab. OnScoreCollectComplete clears it and sets it to
    /// null, so a new list is needed before each BeginCollectScore.
    /// </summary>
    public List<RewardScoreInfo.Data> scores = null;
    /// <summary>
    /// Resource data. CalculateRessPosition and PlayResCollectionAnimation read it by count and
    /// index, and OnResCollectComplete nulls it.
    /// </summary>
    [HideInInspector]
    public List<ResRewardsInfo.Data> Ress = null;

    /// <summary>
    /// Target positions filled through a ref by ArrangePositionMode2. The spread loops index it
    /// with the clone index i, so it must hold at least as many entries as the list being played.
    /// </summary>
    List<Vector3> itemsPos = new List<Vector3>();
    List<GameObject> itemsGO = new List<GameObject>();

    List<Vector3> scorePos = new List<Vector3>();
    List<GameObject> scoreGO = new List<GameObject>();

    /// <summary>
    /// The capacity of 5 only preallocates space; the lists still grow when there are more than
    /// five resources.
    /// </summary>
    List<Vector3> ressPos = new List<Vector3>(5);
    List<GameObject> ressGO = new List<GameObject>(5);

    /// <summary>
    /// Resource paths used both as AssetManager load keys and as unload keys in
    /// InvokeFinishCallback.
    /// </summary>
    const string itemPrefab = "Prefab/UI/Common/CollectedItem";
    const string itemPrefab2 = "Prefab/UI/Common/CollectedItem2";
    const string itemPrefabTL = "Prefab/UI/Common/CollectedItemTL";
    const string xpPrefab = "Prefab/UI/Common/CollectedXP";
    const string powerPrefab = "Prefab/UI/Common/CollectedPower";
    const string resPrefab = "Prefab/UI/Common/CollectedResource";
    const string coinPrefab = "Prefab/UI/Common/CollectedCoin";
    const string scorePrefab = "Prefab/UI/Common/CollectedScore";
    const string blessPrefab = "Prefab/UI/Common/CollectedBlessing";
    const string sevenDayPointPrefab = "Prefab/UI/Common/CollectedSevenDayPoint";
    const string iapPrefab = "Prefab/UI/Common/CollectedIapPackage";
    const string gloryPrefab = "Prefab/UI/Common/CollectedGlory";

    /// <summary>
    /// Completion listeners, each null-checked before it is invoked. The items, items2 and itemsTL
    /// handlers all raise onItemCollectFinished, and glory raises onXPCollectFinished.
    /// </summary>
    public Action onItemCollectFinished;
    public Action onXPCollectFinished;
    public Action onPowerCollectFinished;
    public Action onResCollectFinished;
    public Action onScoreCollectFinished;
    /// <summary>
    /// Receives this component's gameObject, so the owner knows which clip finished.
    /// </summary>
    public Action<GameObject> onAllCollectFinished;

    /// <summary>
    /// Read by the XP load callback at the moment the prefab finishes loading, so a value assigned
    /// after BeginCollectXP starts but before the load completes is the one shown.
    /// </summary>
    public int mXP = 0;
    internal int mPower = 0;
    internal long mBlessing = 0;
    internal long mSevenDayPoints = 0;
    /// <summary>
    /// Icon name handed to BuilderFactory.HandyBuild for the package clone's UITexture.
    /// </summary>
    internal string iapPackageIcon;
    public int mGlory = 0;

    /// <summary>
    /// Waits time seconds, asks AssetManager to unload the item, XP, resource and coin prefabs,
    /// then raises onAllCollectFinished with this gameObject. It must be started with
    /// StartCoroutine like the other BeginCollect methods.
    /// </summary>
    public IEnumerator InvokeFinishCallback(float time)
    {
        yield return new WaitForSeconds(time);
        AssetManager.Instance.UnLoadAsset(itemPrefab, null, CollectItemCallback());
        AssetManager.Instance.UnLoadAsset(xpPrefab, null, CollectXPCallback());
        AssetManager.Instance.UnLoadAsset(resPrefab, null, CollectResCallback());
        AssetManager.Instance.UnLoadAsset(coinPrefab, null, CollectCoinCallback());

        if (onAllCollectFinished != null)
        {
            onAllCollectFinished(gameObject);
        }
    }
    /// <summary>
    /// time is the delay in seconds before the load request. The animation itself starts only when
    /// the load callback reports success.
    /// </summary>
    public IEnumerator BeginCollectItem(float time)
    {
        yield return new WaitForSeconds(time);
        AssetManager.Instance.LoadAsync(itemPrefab, CollectItemCallback());
    }

    public IEnumerator BeginCollectItem2(float time)
    {
        yield return new WaitForSeconds(time);
        AssetManager.Instance.LoadAsync(itemPrefab2, CollectItemCallback2());
    }

    public IEnumerator BeginCollectItemTL(float time)
    {
        yield return new WaitForSeconds(time);
        AssetManager.Instance.LoadAsync(itemPrefabTL, CollectItemTLCallback());
    }

    public IEnumerator BeginCollectScore(float time)
    {
        yield return new WaitForSeconds(time);
        AssetManager.Instance.LoadAsync(scorePrefab, CollectScoreCallback());
    }

    /// <summary>
    /// Builds the load callback. When ret is false nothing is cloned or played, and no finished
    /// listener is raised for that kind.
    /// </summary>
    System.Action<UnityEngine.Object, bool> CollectItemCallback()
    {
        return (obj, ret) =>
        {
            if (ret)
            {
                // The layout runs before the coroutine starts because the spread loop reads
                // itemsPos[i] for every item.
                CalculateItemsPosition(items.Count);
                StartCoroutine(PlayItemCollectionAnimation(obj));
            }
        };
    }

    System.Action<UnityEngine.Object, bool> CollectItemTLCallback()
    {
        return (obj, ret) =>
        {
            if (ret)
            {
                // The itemsTL layout also writes into itemsPos, the same list that items and
                // items2 use.
                CalculateItemsTLPosition(itemsTL.Count);
                StartCoroutine(PlayItemTLCollectionAnimation(obj));
            }
        };
    }

    System.Action<UnityEngine.Object, bool> CollectItemCallback2()
    {
        return (obj, ret) =>
        {
            if (ret)
            {
                // items2 reuses the regular item layout method, sized by items2.Count.
                CalculateItemsPosition(items2.Count);
                StartCoroutine(PlayItem2CollectionAnimation(obj));
            }
        };
    }

    System.Action<UnityEngine.Object, bool> CollectScoreCallback()
    {
        return (obj, ret) =>
        {
            if (ret)
            {
                // The layout is sized from scores at callback time, so scores must be non-null
                // when the load finishes.
                CalculateScoresPosition(scores.Count);
                StartCoroutine(PlayScoreCollectionAnimation(obj));
            }
        };
    }

    /// <summary>
    /// Fills scorePos with count positions based on scoreRoot's local position, the shared item
    /// gaps, and at most maxnuminoneline per row.
    /// </summary>
    private void CalculateScoresPosition(int count)
    {
        Utils.ArrangePositionMode2(RewardsCollectionAnimator.Instance.scoreRoot.transform.localPosition, count, RewardsCollectionAnimator.Instance.itemGapX, RewardsCollectionAnimator.Instance.itemGapY, ref scorePos, RewardsCollectionAnimator.Instance.maxnuminoneline);
    }

    /// <summary>
    /// Two-phase animation: every clone spreads to its slot at once, all of them hold, then all
    /// fold together to scoreEnd.
    /// </summary>
    IEnumerator PlayScoreCollectionAnimation(UnityEngine.Object obj)
    {
        for (int i = 0; i < scores.Count; ++i)
        {
            // Clones are created under this object's parent. Every tween uses "islocal" true, so
            // targets are local positions in that parent's space.
            GameObject go = Utils.DuplicateGOB(obj as GameObject, transform.parent);
            go.GetComponent<RewardScoreInfo>().SeedData(scores[i]);
            go.GetComponent<Animator>().Play("spread");

            scoreGO.Add(go);

            // The spread move takes spreadTime with easeOutCubic, while the Animator plays its
            // "spread" state alongside it.
            Hashtable param = iTween.Hash("position", scorePos[i], "time", RewardsCollectionAnimator.Instance.spreadTime,
                "easetype", iTween.EaseType.easeOutCubic, "islocal", true);
            iTween.MoveTo(go, param);
        }

        // The wait covers the spread plus the hold. For example, spreadTime 0.5 and holdTime 1
        // start the fold 1.5 seconds after the load.
        yield return new WaitForSeconds(RewardsCollectionAnimator.Instance.spreadTime + RewardsCollectionAnimator.Instance.holdTime);

        for (int i = 0; i < scores.Count; ++i)
        {
            Hashtable param = iTween.Hash("position", RewardsCollectionAnimator.Instance.scoreEnd.localPosition, "time", RewardsCollectionAnimator.Instance.foldTime,
                "easetype", iTween.EaseType.linear, "islocal", true);
            // Only the first clone's tween carries oncomplete, so the cleanup message is sent
            // once. All fold tweens start in the same frame with the same foldTime, so they land
            // together. iTween delivers the message by name to oncompletetarget, so the string
            // must match the method name.
            if (i == 0)
            {
                param.Add("oncomplete", "OnScoreCollectComplete");
                param.Add("oncompletetarget", gameObject);
            }
            scoreGO[i].name = "canbedelete";
            iTween.MoveTo(scoreGO[i], param);
            scoreGO[i].GetComponent<Animator>().Play("fold");
        }
    }

    /// <summary>
    /// Fills itemsPos from itemsRoot's local position with the item gaps and the per-row limit.
    /// </summary>
    private void CalculateItemsPosition(int count)
    {
        Utils.ArrangePositionMode2(RewardsCollectionAnimator.Instance.itemsRoot.transform.localPosition, count, RewardsCollectionAnimator.Instance.itemGapX, RewardsCollectionAnimator.Instance.itemGapY, ref itemsPos, RewardsCollectionAnimator.Instance.maxnuminoneline);
    }
    private void CalculateItemsTLPosition(int count)
    {
        Utils.ArrangePositionMode2(RewardsCollectionAnimator.Instance.itemsRoot.transform.localPosition, count, RewardsCollectionAnimator.Instance.itemGapX, RewardsCollectionAnimator.Instance.itemGapY, ref itemsPos, RewardsCollectionAnimator.Instance.maxnuminoneline);
    }

    /// <summary>
    /// Same spread, hold and fold sequence as scores, using ItemRewardInfo data and folding to
    /// itemsEnd.
    /// </summary>
    IEnumerator PlayItemCollectionAnimation(UnityEngine.Object obj)
    {
        for (int i = 0; i < items.Count; ++i)
        {
            GameObject go = Utils.DuplicateGOB(obj as GameObject, transform.parent);
            // Child particle systems are started only when the animator's NeedBlocker flag is set.
            if (RewardsCollectionAnimator.Instance.NeedBlocker)
            {
                var vfx = go.GetComponentsInChildren<ParticleSystem>();
                foreach (var ps in vfx)
                {
                    ps.Play();
                }
            }

            go.GetComponent<ItemRewardInfo>().SeedData(items[i]);
            go.GetComponent<Animator>().Play("spread");
            itemsGO.Add(go);

            Hashtable param = iTween.Hash("position", itemsPos[i], "time", RewardsCollectionAnimator.Instance.spreadTime,
                "easetype", iTween.EaseType.easeOutCubic, "islocal", true);
            iTween.MoveTo(go, param);
        }

        yield return new WaitForSeconds(RewardsCollectionAnimator.Instance.spreadTime + RewardsCollectionAnimator.Instance.holdTime);

        for (int i = 0; i < items.Count; ++i)
        {
            Hashtable param = iTween.Hash("position", RewardsCollectionAnimator.Instance.itemsEnd.localPosition, "time", RewardsCollectionAnimator.Instance.foldTime,
                "easetype", iTween.EaseType.linear, "islocal", true);
            if (i == 0)
            {
                param.Add("oncomplete", "OnItemCollectComplete");
                param.Add("oncompletetarget", gameObject);
            }
            // Unity's object truth test skips clones that have already been destroyed, so no tween
            // is started on them.
            if (itemsGO[i])
            {
                itemsGO[i].name = "canbedelete";
                iTween.MoveTo(itemsGO[i], param);
                itemsGO[i].GetComponent<Animator>().Play("fold");
            }

        }
    }
    /// <summary>
    /// Identical to the item version, but seeds Item2RewardInfo from items2 and sends
    /// OnItem2CollectComplete when done.
    /// </summary>
    IEnumerator PlayItem2CollectionAnimation(UnityEngine.Object obj)
    {
        for (int i = 0; i < items2.Count; ++i)
        {
            GameObject go = Utils.DuplicateGOB(obj as GameObject, transform.parent);
            if (RewardsCollectionAnimator.Instance.NeedBlocker)
            {
                var vfx = go.GetComponentsInChildren<ParticleSystem>();
                foreach (var ps in vfx)
                {
                    ps.Play();
                }
            }

            go.GetComponent<Item2RewardInfo>().SeedData(items2[i]);
            go.GetComponent<Animator>().Play("spread");
            itemsGO.Add(go);

            Hashtable param = iTween.Hash("position", itemsPos[i], "time", RewardsCollectionAnimator.Instance.spreadTime,
                "easetype", iTween.EaseType.easeOutCubic, "islocal", true);
            iTween.MoveTo(go, param);
        }

        yield return new WaitForSeconds(RewardsCollectionAnimator.Instance.spreadTime + RewardsCollectionAnimator.Instance.holdTime);

        for (int i = 0; i < items2.Count; ++i)
        {
            Hashtable param = iTween.Hash("position", RewardsCollectionAnimator.Instance.itemsEnd.localPosition, "time", RewardsCollectionAnimator.Instance.foldTime,
                "easetype", iTween.EaseType.linear, "islocal", true);
            if (i == 0)
            {
                param.Add("oncomplete", "OnItem2CollectComplete");
                param.Add("oncompletetarget", gameObject);
            }
            if (itemsGO[i])
            {
                itemsGO[i].name = "canbedelete";
                iTween.MoveTo(itemsGO[i], param);
                itemsGO[i].GetComponent<Animator>().Play("fold");
            }
        }
    }

    /// <summary>
    /// Seeds clones with Item2RewardInfo from itemsTL and folds them to itemsTLEnd instead of
    /// itemsEnd.
    /// </summary>
    IEnumerator PlayItemTLCollectionAnimation(UnityEngine.Object obj)
    {
        for (int i = 0; i < itemsTL.Count; ++i)
        {
            GameObject go = Utils.DuplicateGOB(obj as GameObject, transform.parent);
            if (RewardsCollectionAnimator.Instance.NeedBlocker)
            {
                var vfx = go.GetComponentsInChildren<ParticleSystem>();
                foreach (var ps in vfx)
                {
                    ps.Play();
                }
            }

            go.GetComponent<Item2RewardInfo>().SeedData(itemsTL[i]);
            go.GetComponent<Animator>().Play("spread");
            itemsGO.Add(go);

            Hashtable param = iTween.Hash("position", itemsPos[i], "time", RewardsCollectionAnimator.Instance.spreadTime,
                "easetype", iTween.EaseType.easeOutCubic, "islocal", true);
            iTween.MoveTo(go, param);
        }

        yield return new WaitForSeconds(RewardsCollectionAnimator.Instance.spreadTime + RewardsCollectionAnimator.Instance.holdTime);

        for (int i = 0; i < itemsTL.Count; ++i)
        {
            Hashtable param = iTween.Hash("position", RewardsCollectionAnimator.Instance.itemsTLEnd.localPosition, "time", RewardsCollectionAnimator.Instance.foldTime,
                "easetype", iTween.EaseType.linear, "islocal", true);
            if (i == 0)
            {
                param.Add("oncomplete", "OnItemTLCollectComplete");
                param.Add("oncompletetarget", gameObject);
            }
            itemsGO[i].name = "canbedelete";
            iTween.MoveTo(itemsGO[i], param);
            itemsGO[i].GetComponent<Animator>().Play("fold");
        }
    }

    /// <summary>
    /// Reached through the iTween oncomplete message from the first score clone.
    /// </summary>
    public void OnScoreCollectComplete()
    {
        foreach (var go in scoreGO)
        {
            // Destroy is deferred to the end of the frame. Detaching first removes the clone from
            // its parent's children right away.
            go.transform.parent = null;
            GameObject.Destroy(go);
        }
        scoreGO.Clear();
        // After this, scores is null, and a later score callback would read scores.Count. A new
        // list is required for the next round.
        scores.Clear();
        scores = null;
        scorePos.Clear();
        if (onScoreCollectFinished != null)
        {
            onScoreCollectFinished();
        }
    }

    /// <summary>
    /// Cleans up item clones and raises onItemCollectFinished. It destroys every clone in the
    /// shared itemsGO, including clones added by items2 or itemsTL.
    /// </summary>
    public void OnItemCollectComplete()
    {
        foreach (var go in itemsGO)
        {
            go.transform.parent = null;
            GameObject.Destroy(go);
        }
        itemsGO.Clear();
        items.Clear();
        items = null;
        itemsPos.Clear();

        if (onItemCollectFinished != null)
        {
            onItemCollectFinished();
        }
    }

    /// <summary>
    /// Same cleanup as OnItemCollectComplete, but clears and nulls items2.
    /// </summary>
    public void OnItem2CollectComplete()
    {
        foreach (var go in itemsGO)
        {
            go.transform.parent = null;
            GameObject.Destroy(go);
        }
        itemsGO.Clear();
        items2.Clear();
        items2 = null;
        itemsPos.Clear();

        if (onItemCollectFinished != null)
        {
            onItemCollectFinished();
        }
    }

    /// <summary>
    /// Same cleanup, but clears and nulls itemsTL.
    /// </summary>
    public void OnItemTLCollectComplete()
    {
        foreach (var go in itemsGO)
        {
            go.transform.parent = null;
            GameObject.Destroy(go);
        }
        itemsGO.Clear();
        itemsTL.Clear();
        itemsTL = null;
        itemsPos.Clear();

        if (onItemCollectFinished != null)
        {
            onItemCollectFinished();
        }
    }

    /// <summary>
    /// Coins have no data list or listener. The loaded prefab is cloned once and passed to
    /// VaultFunHelper's coin effect.
    /// </summary>
    public IEnumerator BeginCollectCoins(float time)
    {
        yield return new WaitForSeconds(time);
        AssetManager.Instance.LoadAsync(coinPrefab, CollectCoinCallback());
    }

    System.Action<UnityEngine.Object, bool> CollectCoinCallback()
    {
        return (obj, ret) =>
        {
            if (ret)
            {
                var go = Utils.DuplicateGOB(obj as GameObject, transform.parent);
                // The effect's target is the parent transform of the public HUD's gold value.
                StartCoroutine(VaultFunHelper.Instance.ShowCoinCollectEffect(go, CitadelSystem.inst.mPublicHUD.mGoldValue.parent.transform));
            }
        };
    }

    public IEnumerator BeginCollectXP(float time)
    {
        yield return new WaitForSeconds(time);
        AssetManager.Instance.LoadAsync(xpPrefab, CollectXPCallback());
    }

    System.Action<UnityEngine.Object, bool> CollectXPCallback()
    {
        return (obj, ret) =>
        {
            if (ret)
            {
                // mXP is read here, at load completion, and passed by value into the coroutine.
                StartCoroutine(PlayXPCollectionAnimation(obj, mXP));
            }
        };
    }

    /// <summary>
    /// There is no spread tween. The clone is placed at xpRoot, and after spread plus hold a
    /// separate fly effect travels to xpEnd over flyTime while the clone plays "fold" in place.
    /// </summary>
    IEnumerator PlayXPCollectionAnimation(UnityEngine.Object obj, int xp)
    {
        GameObject go = Utils.DuplicateGOB(obj as GameObject, transform.parent);
        // The label shows "+" before the amount whatever its sign, so 50 shows as "+50".
        go.GetComponentInChildren<UILabel>().text = "+" + xp.ToString();
        go.transform.localPosition = RewardsCollectionAnimator.Instance.xpRoot.transform.localPosition;

        yield return new WaitForSeconds(RewardsCollectionAnimator.Instance.spreadTime + RewardsCollectionAnimator.Instance.holdTime);

        Hashtable param = iTween.Hash("position", RewardsCollectionAnimator.Instance.xpEnd.localPosition, "time", RewardsCollectionAnimator.Instance.flyTime,
            "easetype", iTween.EaseType.easeOutCubic, "islocal", true);
        go.GetComponent<Animator>().Play("fold");

        // CreateAndPlay returns a long id that Get and Delete use to find this effect instance.
        long flySfx = VfxManager.Instance.CreateAndPlay("Prefab/VFX/fx_EXP_fly", transform);
        IVfx vfx = VfxManager.Instance.Get(flySfx);
        vfx.gameObject.transform.localPosition = go.transform.localPosition;
        iTween.MoveTo(vfx.gameObject, param);

        yield return new WaitForSeconds(RewardsCollectionAnimator.Instance.flyTime);

        go.transform.parent = null;
        GameObject.Destroy(go);

        // Removes any iTween still attached to the effect object before the effect is deleted by
        // its id.
        var it = vfx.gameObject.GetComponent<iTween>();
        if (null != it)
            GameObject.Destroy(it);
        VfxManager.Instance.Delete(flySfx);

        // Plays the landing effect on the hero mini dialog's exp effect transform, then raises
        // onXPCollectFinished.
        VfxManager.Instance.CreateAndPlay("Prefab/VFX/fx_EXP", UI.UIManager.inst.publicHUD.heroMiniDlg.expEffect.transform);
        if (onXPCollectFinished != null)
        {
            onXPCollectFinished();
        }
    }

    /// <summary>
    /// mBlessing is read when the delay ends, not when the load completes, and is then fixed in the
    /// callback closure.
    /// </summary>
    public IEnumerator BeginCollectBlessing(float time)
    {
        yield return new WaitForSeconds(time);
        StartCollectBlessing(mBlessing);
    }
    /// <summary>
    /// mSevenDayPoints is read when the delay ends and is passed by value into the load callback.
    /// </summary>
    public IEnumerator BeginCollectSevenDayPoints(float time)
    {
        yield return new WaitForSeconds(time);
        StartCollectSevenDayPoints(mSevenDayPoints);
    }

    /// <summary>
    /// No amount is passed. The clone's icon is taken from iapPackageIcon when the animation
    /// starts.
    /// </summary>
    public IEnumerator BeginCollectIapPackage(float time)
    {
        yield return new WaitForSeconds(time);
        StartCollectIapPackage();
    }

    System.Action<UnityEngine.Object, bool> CollectBlessCallback(long blessing)
    {
        return (obj, ret) =>
        {
            if (ret)
            {
                StartCoroutine(PlayBlessCollectionAnimation(obj, blessing));
            }
        };
    }

    /// <summary>
    /// Public entry that skips the delay. The blessing amount is captured in the closure at call
    /// time.
    /// </summary>
    public void StartCollectBlessing(long blessing)
    {
        AssetManager.Instance.LoadAsync(blessPrefab, CollectBlessCallback(blessing));
    }

    System.Action<UnityEngine.Object, bool> CollectSevenDayPontsCallback(long points)
    {
        return (obj, ret) =>
        {
            if (ret)
            {
                StartCoroutine(PlaySevenDayCollectionAnimation(obj, points));
            }
        };
    }

    System.Action<UnityEngine.Object, bool> CollectIapsCallback()
    {
        return (obj, ret) =>
        {
            if (ret)
            {
                StartCoroutine(PlayIapCollectionAnimation(obj));
            }
        };
    }

    /// <summary>
    /// Public entry without a delay. The point count is captured in the closure when this is
    /// called.
    /// </summary>
    public void StartCollectSevenDayPoints(long sevenDayPoints)
    {
        AssetManager.Instance.LoadAsync(sevenDayPointPrefab, CollectSevenDayPontsCallback(sevenDayPoints));
    }

    public void StartCollectIapPackage()
    {
        AssetManager.Instance.LoadAsync(iapPrefab, CollectIapsCallback());
    }

    /// <summary>
    /// The package clone is placed at iapPointRoot. Its icon is built only when the clone's root
    /// carries a UITexture.
    /// </summary>
    IEnumerator PlayIapCollectionAnimation(UnityEngine.Object obj)
    {
        GameObject go = Utils.DuplicateGOB(obj as GameObject, transform.parent);

        go.transform.localPosition = RewardsCollectionAnimator.Instance.iapPointRoot.transform.localPosition;

        var icon = go.GetComponent<UITexture>();
        if (null != icon)
            BuilderFactory.Instance.HandyBuild(icon, iapPackageIcon, null);

        yield return new WaitForSeconds(RewardsCollectionAnimator.Instance.spreadTime + RewardsCollectionAnimator.Instance.holdTime);

        // The same Hashtable drives both the clone's move and the fly effect's move, so both reach
        // iapPointEnd together.
        Hashtable param = iTween.Hash("position", RewardsCollectionAnimator.Instance.iapPointEnd.localPosition, "time", RewardsCollectionAnimator.Instance.flyTime,
            "easetype", iTween.EaseType.easeOutCubic, "islocal", true);
        go.GetComponentInChildren<Animator>().Play("fold");
        iTween.MoveTo(go, param);

        long flySfx = VfxManager.Instance.CreateAndPlay("Prefab/VFX/fx_power_fly", transform);
        IVfx vfx = VfxManager.Instance.Get(flySfx);
        vfx.gameObject.transform.localPosition = go.transform.localPosition;
        iTween.MoveTo(vfx.gameObject, param);

        // No listener is raised for packages or seven-day points; the clone and the fly effect
        // are removed once it lands.
        yield return new WaitForSeconds(RewardsCollectionAnimator.Instance.flyTime);

        go.transform.parent = null;
        GameObject.Destroy(go);
        VfxManager.Instance.Delete(flySfx);
    }

    /// <summary>
    /// Like the package animation, but the label shows "+" and the points, and child particles play
    /// when NeedBlocker is set.
    /// </summary>
    IEnumerator PlaySevenDayCollectionAnimation(UnityEngine.Object obj, long points)
    {
        GameObject go = Utils.DuplicateGOB(obj as GameObject, transform.parent);
        go.GetComponentInChildren<UILabel>().text = "+" + points;
        if (RewardsCollectionAnimator.Instance.NeedBlocker)
        {
            var particles = go.GetComponentsInChildren<ParticleSystem>();
            foreach (var ps in particles)
            {
                ps.Play();
            }
        }


        go.transform.localPosition = RewardsCollectionAnimator.Instance.sevenDayPointRoot.transform.localPosition;

        yield return new WaitForSeconds(RewardsCollectionAnimator.Instance.spreadTime + RewardsCollectionAnimator.Instance.holdTime);

        // The clone and the fly effect both travel to sevenDayPointEnd over flyTime.
        Hashtable param = iTween.Hash("position", RewardsCollectionAnimator.Instance.sevenDayPointEnd.localPosition, "time", RewardsCollectionAnimator.Instance.flyTime,
            "easetype", iTween.EaseType.easeOutCubic, "islocal", true);
        go.GetComponentInChildren<Animator>().Play("fold");
        iTween.MoveTo(go, param);

        long flySfx = VfxManager.Instance.CreateAndPlay("Prefab/VFX/fx_power_fly", transform);
        IVfx vfx = VfxManager.Instance.Get(flySfx);
        vfx.gameObject.transform.localPosition = go.transform.localPosition;
        iTween.MoveTo(vfx.gameObject, param);

        // No listener is raised. The clone and the effect are removed after the flight.
        yield return new WaitForSeconds(RewardsCollectionAnimator.Instance.flyTime);

        go.transform.parent = null;
        GameObject.Destroy(go);
        VfxManager.Instance.Delete(flySfx);
    }

    /// <summary>
    /// Shows a localized blessing label at blessRoot, then plays "fold" before removing the clone.
    /// </summary>
    IEnumerator PlayBlessCollectionAnimation(UnityEngine.Object obj, long blessing)
    {
        GameObject go = Utils.DuplicateGOB(obj as GameObject, transform.parent);
        Dictionary<string, string> para = new Dictionary<string, string>();
        // The value fills parameter "0" of the localized string. For example, blessing 30 gives
        // {"0": "30"}.
        para.Add("0", blessing.ToString());
        go.GetComponentInChildren<UILabel>().text = I2.Loc.ScriptLocalization.GetWithPara("sanctum_blessing_value_add_status", para);
        go.transform.localPosition = RewardsCollectionAnimator.Instance.blessRoot.transform.localPosition;

        yield return new WaitForSeconds(RewardsCollectionAnimator.Instance.spreadTime + RewardsCollectionAnimator.Instance.holdTime);

        Hashtable param = iTween.Hash("position", RewardsCollectionAnimator.Instance.blessEnd.localPosition, "time", RewardsCollectionAnimator.Instance.flyTime,
            "easetype", iTween.EaseType.easeOutCubic, "islocal", true);
        // After "fold" starts, the clone stays in place for flyTime and is then destroyed. No
        // effect or listener follows.
        go.GetComponentInChildren<Animator>().Play("fold");

        yield return new WaitForSeconds(RewardsCollectionAnimator.Instance.flyTime);

        go.transform.parent = null;
        GameObject.Destroy(go);
    }

    /// <summary>
    /// mPower is read when the load callback fires, as with XP.
    /// </summary>
    public IEnumerator BeginCollectPower(float time)
    {
        yield return new WaitForSeconds(time);
        AssetManager.Instance.LoadAsync(powerPrefab, CollectPowerCallback());
    }

    System.Action<UnityEngine.Object, bool> CollectPowerCallback()
    {
        return (obj, ret) =>
        {
            if (ret)
            {
                StartCoroutine(PlayPowerCollectionAnimation(obj, mPower));
            }
        };
    }

    IEnumerator PlayPowerCollectionAnimation(UnityEngine.Object obj, int power)
    {
        GameObject go = Utils.DuplicateGOB(obj as GameObject, transform.parent);
        // "+" is added only for positive values. 5 shows "+5", 0 shows "0", and -5 shows "-5"
        // because the minus sign comes from ToString.
        go.GetComponentInChildren<UILabel>().text = (power > 0 ? "+" : string.Empty) + power.ToString();
        go.transform.localPosition = RewardsCollectionAnimator.Instance.powerRoot.transform.localPosition;

        yield return new WaitForSeconds(RewardsCollectionAnimator.Instance.spreadTime + RewardsCollectionAnimator.Instance.holdTime);

        Hashtable param = iTween.Hash("position", RewardsCollectionAnimator.Instance.powerEnd.localPosition, "time", RewardsCollectionAnimator.Instance.flyTime,
            "easetype", iTween.EaseType.easeOutCubic, "islocal", true);
        go.GetComponent<Animator>().Play("fold");

        // The fly effect, not the clone, travels to powerEnd, and the clone is destroyed when the
        // flight time ends.
        long flySfx = VfxManager.Instance.CreateAndPlay("Prefab/VFX/fx_power_fly", transform);
        IVfx vfx = VfxManager.Instance.Get(flySfx);
        vfx.gameObject.transform.localPosition = go.transform.localPosition;
        iTween.MoveTo(vfx.gameObject, param);

        yield return new WaitForSeconds(RewardsCollectionAnimator.Instance.flyTime);

        go.transform.parent = null;
        GameObject.Destroy(go);

        var it = vfx.gameObject.GetComponent<iTween>();
        if (null != it)
            GameObject.Destroy(it);
        VfxManager.Instance.Delete(flySfx);

        // Plays the hero mini dialog animation before raising onPowerCollectFinished.
        UI.UIManager.inst.publicHUD.heroMiniDlg.PlayAnimation();
        if (onPowerCollectFinished != null)
        {
            onPowerCollectFinished();
        }
    }

    public IEnumerator BeginCollectRes(float time)
    {
        yield return new WaitForSeconds(time);
        AssetManager.Instance.LoadAsync(resPrefab, CollectResCallback());
    }

    System.Action<UnityEngine.Object, bool> CollectResCallback()
    {
        return (obj, ret) =>
        {
            if (ret)
            {
                // The layout uses Ress, which must be non-null when the resource prefab finishes
                // loading.
                CalculateRessPosition();
                StartCoroutine(PlayResCollectionAnimation(obj));
            }
        };
    }

    /// <summary>
    /// Uses the resource gaps resGapX and resGapY rather than the item gaps, together with the
    /// shared per-row limit.
    /// </summary>
    private void CalculateRessPosition()
    {
        Utils.ArrangePositionMode2(RewardsCollectionAnimator.Instance.resRoot.transform.localPosition, Ress.Count, RewardsCollectionAnimator.Instance.resGapX, RewardsCollectionAnimator.Instance.resGapY, ref ressPos, RewardsCollectionAnimator.Instance.maxnuminoneline);
    }

    /// <summary>
    /// Same spread, hold and fold sequence as items, using ResRewardsInfo data and folding to
    /// resEnd.
    /// </summary>
    IEnumerator PlayResCollectionAnimation(UnityEngine.Object obj)
    {
        for (int i = 0; i < Ress.Count; ++i)
        {
            GameObject go = Utils.DuplicateGOB(obj as GameObject, transform.parent);
            go.GetComponent<ResRewardsInfo>().SeedData(Ress[i]);
            go.GetComponent<Animator>().Play("spread");

            ressGO.Add(go);

            Hashtable param = iTween.Hash("position", ressPos[i], "time", RewardsCollectionAnimator.Instance.spreadTime,
                "easetype", iTween.EaseType.easeOutCubic, "islocal", true);
            iTween.MoveTo(go, param);
        }

        yield return new WaitForSeconds(RewardsCollectionAnimator.Instance.spreadTime + RewardsCollectionAnimator.Instance.holdTime);

        for (int i = 0; i < Ress.Count; ++i)
        {
            Hashtable param = iTween.Hash("position", RewardsCollectionAnimator.Instance.resEnd.localPosition, "time", RewardsCollectionAnimator.Instance.foldTime,
                "easetype", iTween.EaseType.linear, "islocal", true);
            // The first resource clone's fold tween triggers OnResCollectComplete by message name.
            // A message reaches this private method too.
            if (i == 0)
            {
                param.Add("oncomplete", "OnResCollectComplete");
                param.Add("oncompletetarget", gameObject);
            }
            ressGO[i].name = "canbedelete";
            iTween.MoveTo(ressGO[i], param);
            ressGO[i].GetComponent<Animator>().Play("fold");
        }
    }

    /// <summary>
    /// Destroys all resource clones, clears and nulls Ress, empties ressPos, and raises
    /// onResCollectFinished.
    /// </summary>
    void OnResCollectComplete()
    {
        foreach (var go in ressGO)
        {
            go.transform.parent = null;
            GameObject.Destroy(go);
        }
        ressGO.Clear();
        Ress.Clear();
        Ress = null;
        ressPos.Clear();

        if (onResCollectFinished != null)
        {
            onResCollectFinished();
        }
    }

    #region 军阶军功报表
    /// <summary>
    /// Glory uses a single label that flies the same way as XP, starting from gloryPointRoot.
    /// </summary>
    public IEnumerator BeginCollectGlory(float time)
    {
        yield return new WaitForSeconds(time);
        AssetManager.Instance.LoadAsync(gloryPrefab, CollectGloryCallback());
    }

    System.Action<UnityEngine.Object, bool> CollectGloryCallback()
    {
        return (obj, ret) =>
        {
            if (ret)
            {
                // mGlory is read at load completion and passed by value.
                StartCoroutine(PlayGloryCollectionAnimation(obj, mGlory));
            }
        };
    }

    IEnumerator PlayGloryCollectionAnimation(UnityEngine.Object obj, int glory)
    {
        GameObject go = Utils.DuplicateGOB(obj as GameObject, transform.parent);
        go.GetComponentInChildren<UILabel>().text = "+" + glory.ToString();
        go.transform.localPosition = RewardsCollectionAnimator.Instance.gloryPointRoot.transform.localPosition;

        yield return new WaitForSeconds(RewardsCollectionAnimator.Instance.spreadTime + RewardsCollectionAnimator.Instance.holdTime);

        Hashtable param = iTween.Hash("position", RewardsCollectionAnimator.Instance.gloryPointEnd.localPosition, "time", RewardsCollectionAnimator.Instance.flyTime,
            "easetype", iTween.EaseType.easeOutCubic, "islocal", true);
        go.GetComponent<Animator>().Play("fold");

        // Uses the XP fly effect, moving it to gloryPointEnd over flyTime.
        long flySfx = VfxManager.Instance.CreateAndPlay("Prefab/VFX/fx_EXP_fly", transform);
        IVfx vfx = VfxManager.Instance.Get(flySfx);
        vfx.gameObject.transform.localPosition = go.transform.localPosition;
        iTween.MoveTo(vfx.gameObject, param);

        yield return new WaitForSeconds(RewardsCollectionAnimator.Instance.flyTime);

        go.transform.parent = null;
        GameObject.Destroy(go);

        var it = vfx.gameObject.GetComponent<iTween>();
        if (null != it)
            GameObject.Destroy(it);
        VfxManager.Instance.Delete(flySfx);

        // Plays the XP landing effect and raises onXPCollectFinished, since there is no separate
        // glory listener.
        VfxManager.Instance.CreateAndPlay("Prefab/VFX/fx_EXP", UI.UIManager.inst.publicHUD.heroMiniDlg.expEffect.transform);
        if (onXPCollectFinished != null)
        {
            onXPCollectFinished();
        }
    }
    #endregion
}
