// Stand-in for the publisher's analytics and payment SDK (Ixnelix): there is no analytics backend here, so
// the BI events it is given are logged and held, the Adjust id logged; the payment side names no store wrapper,
// and as no store is reachable, billing answers unpaid: a purchase ends in OnPaymentPurchaseError to the object
// set by SetGameObject.
using System.Collections.Generic;
using UnityEngine;

namespace Ixnelix
{
    public class IxnelixBi
    {
        static IxnelixBi instance;

        public readonly List<string> traced = new List<string>();

        public static IxnelixBi Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new IxnelixBi();
                }
                return instance;
            }
        }

        public void TraceAction(string action, string data)
        {
            traced.Add(action + " " + data);
            Debug.Log("[IxnelixBi] " + action + " " + data);
        }

        public void TraceEvent(string eventName, string data)
        {
            TraceAction(eventName, data);
        }
    }

    public class IxnelixAdjust
    {
        static IxnelixAdjust instance;

        public static IxnelixAdjust Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new IxnelixAdjust();
                }
                return instance;
            }
        }

        public void trackEvent(string adjustId)
        {
            Debug.Log("[IxnelixAdjust] adid " + adjustId);
        }
    }

    public class IxnelixPayment
    {
        static IxnelixPayment instance;

        public static IxnelixPayment Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new IxnelixPayment();
                }
                return instance;
            }
        }

        public string WrapperName
        {
            get { return string.Empty; }
        }

        string targetName;

        public void SetGameObject(string gameObjectName)
        {
            targetName = gameObjectName;
        }

        public void Buy(string productId, string throughCargo)
        {
            Debug.Log("[IxnelixPayment] " + productId + " (" + throughCargo + ") is not paid: no store here");
            GameObject target = targetName == null ? null : GameObject.Find(targetName);
            if (target != null)
            {
                target.BroadcastMessage("OnPaymentPurchaseError", "{\"errorCode\":9999,\"errorMsg\":\"unpaid\",\"errorLocalizedMsg\":\"\"}");
            }
        }
    }
}
