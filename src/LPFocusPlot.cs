/// <summary>
/// Plain data pairing a Zone number with a building type.
/// </summary>
public class LPFocusPlot
{
    public int Zone;
    public string buildingType;
}
