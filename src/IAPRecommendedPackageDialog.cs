using UI;

public class IAPRecommendedPackageDialog : Dialog
{
    public class Parameter : UIParameter
    {
        public IAPStorePackage package;
        public bool fixPackage;
    }
}
