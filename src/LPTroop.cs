/// <summary>
/// Plain data holding a single marchId value.
/// </summary>
public class LPTroop
{
    public long marchId;
}
