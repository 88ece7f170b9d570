/// <summary>
/// LPBase data holding a building type, a title id and an index.
/// </summary>
public class LPFocusConstantBuilding : LPBase
{
    public string buildingType;
    public string titleId;
    public int index;
}
