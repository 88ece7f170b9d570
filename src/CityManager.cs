using System;
using System.Collections.Generic;
using DB;

/// <summary>
/// The player's city as the city scene shows it: one item per building placed on the map, kept in
/// step with the city map table, which raises the create, upgrade and destroy events.
/// </summary>
public class CityManager
{
    public class BuildingItem
    {
        public long mID;
        public string mType;
        public long mLevel;
        public long mSlotid;
        public bool mInBuilding;
        public long mBuildingJobID;
        public long mTrainingJobID;

        public long mBuildingId
        {
            get { return mID; }
        }
    }

    public const string PARADEGROUND = "PARADEGROUND";

    /// <summary>
    /// The building types the city scene places; other types of the city map table (such as the
    /// sanctum) get no object and stay out of the list, or the city would never count as loaded.
    /// </summary>
    public static readonly HashSet<string> PlacedTypes = new HashSet<string>
    {
        "walls", "stronghold", "watchtower", "dragon_lair", "farm", "lumber_mill", "mine", "house", "barracks",
        "stables", "range", "workshop", "forge", "marketplace", "storehouse", "hospital", "university", "embassy",
        "war_rally", "fortress", "military_tent", "wish_well"
    };

    private static CityManager _inst;

    public List<BuildingItem> buildings = new List<BuildingItem>();
    public BuildingItem mStronghold;
    public Dictionary<string, long> troops = new Dictionary<string, long>();
    public double upkeep;

    public event Action<BuildingItem, long> onCreateBuilding;
    public event Action<BuildingItem, bool> onUpgradeBuilding;
    public event Action<string, long> onUpgradeFinished;
    public event Action<string, long> onUpgradeCancelled;
    public event Action<long, long> onDestroyBuilding;

    public static CityManager inst
    {
        get
        {
            if (_inst == null)
            {
                _inst = new CityManager();
                DBManager.inst.DB_CityMap.onDataChanged += _inst.OnCityMapChanged;
            }
            return _inst;
        }
    }

    public Coordinate Location
    {
        get
        {
            DB.CityData city = PlayerData.inst.playerCityData;
            return city == null ? new Coordinate() : city.cityLocation;
        }
    }

    /// <summary>
    /// The whole list is made before the first create event, as the scene counts its placed
    /// buildings against it.
    /// </summary>
    public void BuildCityFromDB()
    {
        buildings.Clear();
        mStronghold = null;
        buildings.Add(new BuildingItem { mType = PARADEGROUND });
        foreach (CityMapData row in DBManager.inst.DB_CityMap.Datas.Values)
        {
            if (IsPlaced(row))
            {
                AddItem(row);
            }
        }
        foreach (BuildingItem item in buildings.ToArray())
        {
            RaiseCreate(item);
        }
    }

    /// <summary>
    /// No free speed-up time is granted here, so every job with time left is offered a speed-up.
    /// </summary>
    public int GetFreeSpeedUpTime()
    {
        return 0;
    }

    public BuildingItem GetBuildingFromID(long id)
    {
        return buildings.Find(b => b.mID == id && b.mType != PARADEGROUND);
    }

    public long GetHighestBuildingLevelFor(string type)
    {
        long level = -1;
        foreach (BuildingItem item in buildings)
        {
            if (item.mType == type && item.mLevel > level)
            {
                level = item.mLevel;
            }
        }
        return level;
    }

    public int GetIconLevelFromBuildingLevel(long level, string type)
    {
        return (int)level;
    }

    public void OffsetTroopTypeCount(string unitId, int amount)
    {
        long count;
        troops.TryGetValue(unitId, out count);
        troops[unitId] = count + amount;
        CalculateUpKeep();
    }

    /// <summary>
    /// Food the troops in the city eat an hour.
    /// </summary>
    public void CalculateUpKeep()
    {
        upkeep = 0;
        foreach (KeyValuePair<string, long> troop in troops)
        {
            Unit_StatisticsInfo info = ConfigManager.inst.DB_Unit_Statistics.GetData(troop.Key);
            if (info != null)
            {
                upkeep += info.Upkeep * troop.Value;
            }
        }
    }

    private bool IsPlaced(CityMapData row)
    {
        return row.cityId == PlayerData.inst.cityId && PlacedTypes.Contains(row.type);
    }

    private BuildingItem AddItem(CityMapData row)
    {
        BuildingItem item = new BuildingItem { mID = row.buildingId };
        Copy(row, item);
        buildings.Add(item);
        return item;
    }

    private void Copy(CityMapData row, BuildingItem item)
    {
        item.mType = row.type;
        item.mLevel = row.level;
        item.mSlotid = row.slotId;
        item.mInBuilding = row.inBuilding != 0;
        item.mBuildingJobID = row.jobId;
        item.mTrainingJobID = row.trainingJobId;
        if (item.mType == "stronghold")
        {
            mStronghold = item;
        }
    }

    private void RaiseCreate(BuildingItem item)
    {
        if (onCreateBuilding != null)
        {
            onCreateBuilding(item, item.mBuildingJobID);
        }
    }

    /// <summary>
    /// A new row is a new building; a higher level ends an upgrade, and a job that goes away without
    /// one was cancelled; a row that is gone was destroyed.
    /// </summary>
    private void OnCityMapChanged(CityMapData row)
    {
        if (!IsPlaced(row))
        {
            return;
        }
        BuildingItem item = GetBuildingFromID(row.buildingId);
        if (DBManager.inst.DB_CityMap.Get(row.buildingId) == null)
        {
            if (item != null)
            {
                buildings.Remove(item);
                if (onDestroyBuilding != null)
                {
                    onDestroyBuilding(item.mID, item.mSlotid);
                }
            }
            return;
        }
        if (item == null)
        {
            RaiseCreate(AddItem(row));
            return;
        }
        bool leveled = row.level != item.mLevel;
        bool jobChanged = row.jobId != item.mBuildingJobID;
        Copy(row, item);
        if (jobChanged && onUpgradeBuilding != null)
        {
            onUpgradeBuilding(item, item.mBuildingJobID != 0);
        }
        if (leveled && onUpgradeFinished != null)
        {
            onUpgradeFinished(item.mType, item.mID);
        }
        else if (jobChanged && item.mBuildingJobID == 0 && onUpgradeCancelled != null)
        {
            onUpgradeCancelled(item.mType, item.mID);
        }
    }

    public long GetCityID()
    {
        return PlayerData.inst.cityId;
    }

    public BuildingItem GetBuildingFromType(string type)
    {
        return buildings.Find(b => b.mType == type);
    }

    public List<BuildingItem> GetBuildingsByType(string type)
    {
        return buildings.FindAll(b => b.mType == type);
    }

    public long GetBuildingCount(string type, bool includeBuilding)
    {
        return buildings.FindAll(b => b.mType == type && (includeBuilding || !b.mInBuilding)).Count;
    }

    public long GetBuildMaxLevel(string type)
    {
        long level = 0;
        foreach (BuildingItem building in buildings)
        {
            if (building.mType == type && building.mLevel > level)
            {
                level = building.mLevel;
            }
        }
        return level;
    }

    public long GetBuildingCountOverLevel(int level, string type)
    {
        return buildings.FindAll(b => b.mType == type && b.mLevel >= level).Count;
    }
}
