public class LPDialog
{
    public string dType;
    public string dParaClassName;
    public string dPara;
}
