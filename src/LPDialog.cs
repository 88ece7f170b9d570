/// <summary>
/// LPBase data carrying dType, dParaClassName and dPara strings.
/// </summary>
public class LPDialog : LPBase
{
    public string dType;
    public string dParaClassName;
    public string dPara;
}
