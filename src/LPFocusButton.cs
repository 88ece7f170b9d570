public class LPFocusButton
{
    public string buttonName;
    public string titleId;
}
