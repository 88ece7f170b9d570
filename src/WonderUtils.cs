/// <summary>
/// Where the throne of the player's kingdom stands (from the wonder table).
/// </summary>
public static class WonderUtils
{
    public static Coordinate GetWonderLocation()
    {
        long worldId = PlayerData.inst.userData.world_id;
        DB.WonderData wonder = DB.DBManager.inst.DB_Wonder.Get(worldId);
        return wonder == null ? new Coordinate(worldId, 0, 0) : new Coordinate(worldId, wonder.X, wonder.Y);
    }
}
