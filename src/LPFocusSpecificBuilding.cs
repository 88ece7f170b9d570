public class LPFocusSpecificBuilding
{
    public long id;
    public string titleId;
}
