/// <summary>
/// Kinds of map tile; Empty is the first value, so an unset TileType reads as Empty.
/// </summary>
public enum TileType
{
    Empty,
    Wonder,
    AllianceFortress,
    AllianceTemple,
    Farm,
    Sawmill,
    Monster
}
