/*
 * One store package: its id, its product id, its items as item id to count, and its config group.
 */
using System.Collections;

public class IAPStorePackage
{
    public int id;
    public string productId;
    public Hashtable items;
    public IAPPackageGroupInfo group;
}
