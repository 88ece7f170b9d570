using System.Collections.Generic;

public class CityManager
{
    public class BuildingItem
    {
        public string mType;
        public long mLevel;
        public bool mInBuilding;
    }

    private static CityManager _inst;

    public Coordinate Location;

    public List<BuildingItem> buildings = new List<BuildingItem>();

    public static CityManager inst
    {
        get
        {
            if (_inst == null)
            {
                _inst = new CityManager();
            }
            return _inst;
        }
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
