public enum TileType
{
    Empty,
    Wonder,
    AllianceFortress,
    AllianceTemple
}
