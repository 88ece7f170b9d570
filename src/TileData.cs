using DB;

/// <summary>
/// One map tile: what the map data gives, and the owner and throne records it points at.
/// </summary>
public class TileData
{
    public Coordinate Location;
    public UnityEngine.Vector3 Position;
    public TileView TileView = new TileView();
    public TileType TileType;
    public long OwnerID;
    public long AllianceID;
    public long SuperDefend;
    public long AcSuperDefend;
    public WorldBossData WorldBossData;
    public AllianceFortressData FortressData;
    public AllianceTempleData TempleData;

    public UserData UserData
    {
        get { return DBManager.inst.DB_User.Get(OwnerID); }
    }

    public WonderData WonderData
    {
        get { return TileType == TileType.Wonder ? DBManager.inst.DB_Wonder.Get(Location.K) : null; }
    }
}
