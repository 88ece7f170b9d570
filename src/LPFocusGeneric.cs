/// <summary>
/// Plain data holding one target name string.
/// </summary>
public class LPFocusGeneric
{
    public string targetName;
}
