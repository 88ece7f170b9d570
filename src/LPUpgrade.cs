/// <summary>
/// Plain data holding a building type, a TarLvl and a title id.
/// </summary>
public class LPUpgrade
{
    public string buildingType;
    public long TarLvl;
    public string titleId;
}
