/// <summary>
/// LPBase data pairing a button name with a title id.
/// </summary>
public class LPFocusButton : LPBase
{
    public string buttonName;
    public string titleId;
}
