public class LPFocusConstantBuilding
{
    public string buildingType;
    public string titleId;
    public int index;
}
