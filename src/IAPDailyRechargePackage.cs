/// <summary>
/// Daily recharge package holding only its integer type.
/// </summary>
public class IAPDailyRechargePackage
{
    public int type;
}
