using UI;

public class IAPRecommendedPackageDialog : Dialog
{
    public class Parameter : UIControler.UIParameter
    {
        public IAPStorePackage package;
    }
}
