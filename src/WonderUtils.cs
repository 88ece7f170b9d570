public class WonderUtils
{
    public static Coordinate GetWonderLocation()
    {
        return new Coordinate(PlayerData.inst.userData.world_id, 640, 1274);
    }
}
