/// <summary>
/// Plain data holding a single blockid value.
/// </summary>
public class LPFocusBlock
{
    public long blockid;
}
