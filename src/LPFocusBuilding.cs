public class LPFocusBuilding
{
    public string buildingType;
    public string titleId;
}
