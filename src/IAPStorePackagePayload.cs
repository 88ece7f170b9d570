using System.Collections.Generic;

public class IAPStorePackagePayload
{
    private static IAPStorePackagePayload _instance;

    private Dictionary<int, IAPStorePackage> _packages = new Dictionary<int, IAPStorePackage>();

    public static IAPStorePackagePayload Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new IAPStorePackagePayload();
            }
            return _instance;
        }
    }

    public IAPStorePackage GetPackageByGroupId(long groupId)
    {
        foreach (IAPStorePackage package in _packages.Values)
        {
            if (package.group != null && package.group.internalId == groupId)
            {
                return package;
            }
        }
        return null;
    }

    public IAPStorePackage GetPackage(int id)
    {
        IAPStorePackage package;
        _packages.TryGetValue(id, out package);
        return package;
    }
}
