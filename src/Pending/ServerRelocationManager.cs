public class ServerRelocationManager
{
    private static ServerRelocationManager _instance;

    public bool IsRelocating;

    public static ServerRelocationManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new ServerRelocationManager();
            }
            return _instance;
        }
    }

    public bool IsMyKingdom(long worldID)
    {
        return worldID == PlayerData.inst.userData.world_id;
    }
}
