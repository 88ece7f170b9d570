// Stand-in for the publisher SDK's base of a store payment wrapper: the members a wrapper overrides.
namespace Funplus.Abstract
{
    public abstract class BasePaymentWrapper
    {
        public abstract bool GetSubsRenewing(string productId);

        public abstract bool CanCheckSubs();

        public abstract void RestoreIAPCompletedTransactions();

        public abstract void SetGameObject(string gameObjectName);

        public abstract bool CanMakePurchases();

        public abstract void SetCurrencyWhitelist(string whitelist);

        public abstract void StartHelper();

        public abstract void Buy(string productId, string throughCargo);

        public abstract void Buy(string productId, string serverId, string throughCargo);
    }
}
