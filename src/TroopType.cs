/// <summary>
/// Lists the five troop kinds a unit can belong to.
/// </summary>
public enum TroopType
{
    infantry,
    ranged,
    cavalry,
    mage,
    siege
}
