// Stand-in for the publisher SDK's store payment wrappers (Amazon, Samsung, OneStore, Hero). No store
// is reachable here, so billing answers unpaid: the product list is empty and every purchase ends in the
// purchase-error message to the object set by SetGameObject.
using Funplus.Abstract;
using UnityEngine;

namespace Funplus
{
    public abstract class UnpaidPaymentWrapper<T> : BasePaymentWrapper where T : UnpaidPaymentWrapper<T>, new()
    {
        static T instance;

        string targetName;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new T();
                }
                return instance;
            }
        }

        public override bool GetSubsRenewing(string productId)
        {
            return false;
        }

        public override bool CanCheckSubs()
        {
            return false;
        }

        public override void RestoreIAPCompletedTransactions()
        {
        }

        public override void SetGameObject(string gameObjectName)
        {
            targetName = gameObjectName;
        }

        public override bool CanMakePurchases()
        {
            return true;
        }

        public override void SetCurrencyWhitelist(string whitelist)
        {
        }

        public override void StartHelper()
        {
            Send("OnPaymentInitializeSuccess", "[]");
        }

        public override void Buy(string productId, string throughCargo)
        {
            Buy(productId, string.Empty, throughCargo);
        }

        public override void Buy(string productId, string serverId, string throughCargo)
        {
            Debug.Log("[" + typeof(T).Name + "] " + productId + " is not paid: no store here");
            Send("OnPaymentPurchaseError", "{\"errorCode\":9999,\"errorMsg\":\"unpaid\",\"errorLocalizedMsg\":\"\"}");
        }

        void Send(string method, string json)
        {
            GameObject target = targetName == null ? null : GameObject.Find(targetName);
            if (target == null)
            {
                Debug.LogWarning("[" + typeof(T).Name + "] no object for " + method + ": " + targetName);
                return;
            }
            target.BroadcastMessage(method, json);
        }
    }

    public class AmazonIapAndroid : UnpaidPaymentWrapper<AmazonIapAndroid>
    {
    }

    public class SamsungIapAndroid : UnpaidPaymentWrapper<SamsungIapAndroid>
    {
    }

    public class OneStorePayAndroid : UnpaidPaymentWrapper<OneStorePayAndroid>
    {
    }

    public class HeroIapAndroid : UnpaidPaymentWrapper<HeroIapAndroid>
    {
    }
}
