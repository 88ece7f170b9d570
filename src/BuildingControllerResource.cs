using DB;
using UnityEngine;

/// <summary>
/// A farm, lumber mill, mine or house. It produces its resource from the last collection on, at
/// its level's rate an hour up to its storage; a tap on it while it holds some marks it for the
/// collection that the finger lifting sends.
/// </summary>
public class BuildingControllerResource : BuildingControllerNew
{
    public float GetFullLeftTime()
    {
        BuildingInfo info = Info;
        if (info == null || info.GenerateRate <= 0)
        {
            return float.MaxValue;
        }
        return Mathf.Max(0f, (float)((info.Storage - Produced) / info.GenerateRate * 3600));
    }

    private BuildingInfo Info
    {
        get
        {
            return mBuildingItem == null ? null : ConfigManager.inst.DB_Building.GetData(mBuildingItem.mType, mBuildingItem.mLevel);
        }
    }

    private double Produced
    {
        get
        {
            BuildingInfo info = Info;
            CityMapData row = DBManager.inst.DB_CityMap.Get(mBuildingID);
            if (info == null || row == null)
            {
                return 0;
            }
            double hours = (NetServerTime.inst.ServerTimestamp - row.collectTime) / 3600.0;
            return System.Math.Min(info.Storage, hours * info.GenerateRate);
        }
    }

    protected override void OnClick()
    {
        if (Produced < 1 || CitadelSystem.inst.CollectionList.Contains(mBuildingID))
        {
            base.OnClick();
            return;
        }
        UI.UIManager.inst.cityCamera.LockInput = true;
        CitadelSystem.inst.CollectionList.Add(mBuildingID);
        GameObject effect = CollectionEffect;
        if (effect != null)
        {
            effect.transform.position = transform.position;
        }
    }

    private GameObject CollectionEffect
    {
        get
        {
            switch (mBuildingItem.mType)
            {
                case "farm":
                    return CitadelSystem.inst.foodCollectionGOB;
                case "lumber_mill":
                    return CitadelSystem.inst.woodCollectionGOB;
                case "mine":
                    return CitadelSystem.inst.oreCollectionGOB;
                default:
                    return CitadelSystem.inst.silverCollectionGOB;
            }
        }
    }
}
