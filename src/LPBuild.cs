/// <summary>
/// Plain data pairing a zone number with a building type.
/// </summary>
public class LPBuild
{
    public int zone;
    public string buildingType;
}
