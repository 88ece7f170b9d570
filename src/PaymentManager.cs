/*
 * Picks a purchase path for in-app buys and keeps a fixed table of default prices. The singleton
 * is created on first access, and the server URL field is read from settings at that moment. A
 * purchase uses the channel's store wrapper when one is defined and otherwise falls back to the
 * payment SDK.
 */
using System.Collections.Generic;
using Funplus.Abstract;
using Ixnelix;

public class PaymentManager
{
    private static PaymentManager _instance;

    public string PaymentUrl = SettingReader.Instance.GetServerUrl();
    public string PaymentAppId = string.Empty;
    public bool IsOpenConfigMerge;
    public string Project = string.Empty;

    private BasePaymentWrapper _startedWrapper;

    /// <summary>
    /// Created lazily on first read; every caller shares this one instance.
    /// </summary>
    public static PaymentManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new PaymentManager();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Builds a new dictionary on each call, so a caller may change it without affecting other
    /// callers.
    /// </summary>
    public Dictionary<string, double> GetDefaultPrices()
    {
        Dictionary<string, double> prices = new Dictionary<string, double>();
        prices.Add("gold_6", 6);
        prices.Add("gold_30", 30);
        prices.Add("gold_68", 68);
        prices.Add("gold_128", 128);
        prices.Add("gold_328", 328);
        prices.Add("gold_648", 648);
        return prices;
    }

    /// <summary>
    /// Runs only when a wrapper exists and reports that purchases are possible; it then restores
    /// completed transactions.
    /// </summary>
    public void TriggerBuy()
    {
        BasePaymentWrapper wrapper = CustomDefine.PaymentWrapper;
        if (wrapper != null && wrapper.CanMakePurchases())
        {
            wrapper.RestoreIAPCompletedTransactions();
        }
    }

    /// <summary>
    /// Buys through the channel's store wrapper, started on its first purchase, else through the
    /// publisher's payment SDK; the result is sent to the named object as OnPaymentPurchaseSuccess or
    /// OnPaymentPurchaseError.
    /// </summary>
    public void Buy(string productId, string throughCargo, string resultObject)
    {
        BasePaymentWrapper wrapper = CustomDefine.PaymentWrapper;
        if (wrapper != null)
        {
            wrapper.SetGameObject(resultObject);
            // Remembering the started wrapper means StartHelper runs only once per wrapper
            // instance. A different wrapper is started on its first use.
            if (_startedWrapper != wrapper)
            {
                wrapper.StartHelper();
                _startedWrapper = wrapper;
            }
            // The player's world id, as text, goes with the product id and the cargo string.
            wrapper.Buy(productId, PlayerData.inst.userData.world_id.ToString(), throughCargo);
        }
        else
        {
            IxnelixPayment.Instance.SetGameObject(resultObject);
            IxnelixPayment.Instance.Buy(productId, throughCargo);
        }
    }
}
