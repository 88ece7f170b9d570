using System;
using System.Collections.Generic;
using UI;
using UnityEngine;

/// <summary>
/// A building on the city map: its item, its slot, its level badge and upgrade scaffold. A tap
/// selects it; the selection is shared, so one building is selected at a time.
/// </summary>
public class BuildingController : MonoBehaviour
{
    private static readonly Dictionary<string, string[]> TypeButtons = new Dictionary<string, string[]>
    {
        { "barracks", new[] { "train" } },
        { "stables", new[] { "train" } },
        { "range", new[] { "train" } },
        { "workshop", new[] { "train" } },
        { "fortress", new[] { "train" } },
        { "hospital", new[] { "hospital" } },
        { "war_rally", new[] { "rally" } },
        { "embassy", new[] { "reinforce" } },
        { "forge", new[] { "forge", "armory", "enhance" } },
        { "university", new[] { "research" } },
        { "marketplace", new[] { "trade", "goods_trade" } }
    };

    public static GameObject mSelectedBuilding;
    public static CityManager.BuildingItem mSelectedBuildingItem;
    public static BuildingController mSelectedBuildingController;

    public CityManager.BuildingItem mBuildingItem;
    public long mBuildingID;
    public long SlotID;
    public bool CanMove;
    public UILabel levelLabel;
    public GameObject upgradeAnim;

    public event Action onBuildingSelected;

    protected Dictionary<string, CityCircleBtnPara> CCBPair;

    public static void UnselectBuilding()
    {
        mSelectedBuilding = null;
        mSelectedBuildingItem = null;
        mSelectedBuildingController = null;
        UIManager.inst.CloseCityTouchCircle();
        if (CitadelSystem.inst.TwinklerInst != null)
        {
            Destroy(CitadelSystem.inst.TwinklerInst);
            CitadelSystem.inst.TwinklerInst = null;
        }
    }

    /// <summary>
    /// Named after its type and slot, so each building can be told apart on the map.
    /// </summary>
    public virtual void InitBuilding()
    {
        if (mBuildingItem != null)
        {
            name = mBuildingItem.mType + "_" + SlotID;
        }
        RefreshStats();
    }

    public virtual void Dispose()
    {
        onBuildingSelected = null;
    }

    public virtual void AddActionButton(ref List<CityCircleBtnPara> paraList)
    {
        if (mBuildingItem == null)
        {
            return;
        }
        CCBPair = CityCircleBtnCollection.Instance.CircleBtnPair;
        paraList.Add(CCBPair["info"]);
        paraList.Add(CCBPair["upgrade"]);
        if (JobManager.Instance.GetUnfinishedJob(SpeedUpJobID))
        {
            paraList.Add(CCBPair["actionSpeedup"]);
        }
        string[] keys;
        if (TypeButtons.TryGetValue(mBuildingItem.mType, out keys))
        {
            foreach (string key in keys)
            {
                paraList.Add(CCBPair[key]);
            }
        }
    }

    /// <summary>
    /// The job that the touch circle's speed-up button speeds up: the building's own job.
    /// </summary>
    public virtual long SpeedUpJobID
    {
        get { return mBuildingItem == null ? 0 : mBuildingItem.mBuildingJobID; }
    }

    public void OpenSpeedUpPopup()
    {
        SpeedUpPopUp.Parameter param = new SpeedUpPopUp.Parameter()
        {
            jobId = SpeedUpJobID,
            speedupType = ItemBag.ItemType.building_speedup,
            canUseSpeedupArtifact = true,
            canUseCommonSpeedup = true
        };
        UIManager.inst.OpenPopup("SpeedUpPopup", param);
    }

    public virtual bool IsIdleState()
    {
        return true;
    }

    public virtual void AddAdditionActionButton(ref List<CityCircleBtnPara> paraList)
    {
    }

    public void SetLevel(int level)
    {
        if (levelLabel != null)
        {
            levelLabel.text = level.ToString();
        }
    }

    /// <summary>
    /// Stands the building on the plot of its slot and hides the plot; the fixed buildings have no
    /// plot and keep their place on the map.
    /// </summary>
    public void SetMapLocation(long slot)
    {
        SlotID = slot;
        CityPlotController plot = CityPlotController.GetPlot(slot);
        if (plot != null)
        {
            transform.position = plot.transform.position;
            CityPlotController.SetVisible(slot, false);
        }
    }

    public void RefreshStats()
    {
        if (mBuildingItem != null)
        {
            SetLevel((int)mBuildingItem.mLevel);
        }
        upgradeAnim.SetActive(mBuildingItem != null && mBuildingItem.mBuildingJobID != 0);
    }

    public bool IsID(long id)
    {
        return mBuildingItem != null && mBuildingItem.mID == id;
    }

    public void ShowUpgradeAnim()
    {
        upgradeAnim.SetActive(true);
    }

    public void HideUpgradeAnim()
    {
        upgradeAnim.SetActive(false);
    }

    public void OnChanged()
    {
        RefreshStats();
    }

    public void UpgradeFinished(bool success)
    {
        HideUpgradeAnim();
        RefreshStats();
    }

    public void ShowWatchTowerWarningAnim()
    {
    }

    /// <summary>
    /// The touch circle reads the hint on the building before the hint goes.
    /// </summary>
    protected virtual void OnClick()
    {
        UnselectBuilding();
        mSelectedBuilding = gameObject;
        mSelectedBuildingItem = mBuildingItem;
        mSelectedBuildingController = this;
        if (onBuildingSelected != null)
        {
            onBuildingSelected();
        }
        LinkerHub.Instance.DisposeHint(transform);
    }
}
