/// <summary>
/// LPBase data pairing a numeric id with a title id.
/// </summary>
public class LPFocusSpecificBuilding : LPBase
{
    public long id;
    public string titleId;
}
