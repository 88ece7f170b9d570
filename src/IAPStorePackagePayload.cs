/*
 * A lazily created single store of IAP packages keyed by package id. Decode fills it from server
 * rows and resolves each row's group through the package group config. Packages are found by id,
 * by group id, or by the alliance_package group name. RecommendedPackage is a plain field that
 * Decode does not touch.
 */
using System.Collections;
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

    public IAPStorePackage RecommendedPackage;

    /// <summary>
    /// The package list: rows of "id", "group_id", "product_id" and "items" (item id to count).
    /// </summary>
    public void Decode(object orgData)
    {
        ArrayList rows = orgData as ArrayList;
        // Data that is not a list leaves the current packages untouched.
        if (rows == null)
        {
            return;
        }
        // Clearing first means packages absent from the new data are removed.
        _packages.Clear();
        // Each row must be a Hashtable, because the foreach cast throws on anything else.
        foreach (Hashtable row in rows)
        {
            IAPStorePackage package = new IAPStorePackage();
            package.id = (int)Utils.TryParseLong(row, "id");
            package.productId = row["product_id"] as string;
            package.items = row["items"] as Hashtable;
            package.group = ConfigManager.inst.DB_IAPPackageGroup.GetData(Utils.TryParseLong(row, "group_id"));
            // Rows that share an id keep the last one.
            _packages[package.id] = package;
        }
    }

    public IAPStorePackage GetPackageByGroupId(long groupId)
    {
        // Packages whose group was not found in config are skipped. Dictionary order is
        // unspecified, so when several packages share a group, any one of them may be returned.
        foreach (IAPStorePackage package in _packages.Values)
        {
            if (package.group != null && package.group.internalId == groupId)
            {
                return package;
            }
        }
        return null;
    }

    public IAPStorePackage GetStorePackageWithAlliancePackage()
    {
        foreach (IAPStorePackage package in _packages.Values)
        {
            // Matches on the group's name column being exactly alliance_package.
            if (package.group != null && package.group.name == "alliance_package")
            {
                return package;
            }
        }
        return null;
    }

    public IAPStorePackage GetPackage(int id)
    {
        IAPStorePackage package;
        // An unknown id returns null.
        _packages.TryGetValue(id, out package);
        return package;
    }
}
