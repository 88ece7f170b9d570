/// <summary>
/// LPBase data pairing a building type with a title id.
/// </summary>
public class LPFocusBuilding : LPBase
{
    public string buildingType;
    public string titleId;
}
