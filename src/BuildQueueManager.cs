/// <summary>
/// The city's builders: the normal queue holds the first building job, the addition queue the second.
/// </summary>
public class BuildQueueManager
{
    private static BuildQueueManager _instance;

    public static BuildQueueManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new BuildQueueManager();
            }
            return _instance;
        }
    }

    public bool IsNormalQueueFull()
    {
        return BuildingCount() > 0;
    }

    public bool IsAdditionQueueFull()
    {
        return BuildingCount() > 1;
    }

    private int BuildingCount()
    {
        return CityManager.inst.buildings.FindAll(x => x.mInBuilding).Count;
    }
}
