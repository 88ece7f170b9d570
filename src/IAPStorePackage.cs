public class IAPStorePackage
{
    public IAPPackageGroupInfo group;
}
