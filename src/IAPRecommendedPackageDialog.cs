using UI;

public class IAPRecommendedPackageDialog : Dialog
{
    public class Parameter : DialogParameter
    {
        public IAPStorePackage package;
        public bool closeAfterPurchase;
        public bool fixPackage;
    }
}
