/*
 * A lazily created single store of daily recharge packages, keyed by integer id.
 */
using System.Collections.Generic;

public class IAPDailyRechargePackagePayload
{
    private static IAPDailyRechargePackagePayload _instance;

    private Dictionary<int, IAPDailyRechargePackage> _packages = new Dictionary<int, IAPDailyRechargePackage>();

    public static IAPDailyRechargePackagePayload Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new IAPDailyRechargePackagePayload();
            }
            return _instance;
        }
    }

    public IAPDailyRechargePackage GetDailyRechargePackage(int id)
    {
        IAPDailyRechargePackage package;
        // An unknown id leaves the out value null, so the method returns null instead of throwing.
        _packages.TryGetValue(id, out package);
        return package;
    }
}
