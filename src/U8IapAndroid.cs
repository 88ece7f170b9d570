/*
 * Acts as an Android payment wrapper that hands purchases to U8Warpper rather than calling a store
 * itself. SetGameObject must run before StartHelper. StartHelper creates a persistent helper
 * object, builds the product list from config tables or PaymentManager defaults, and broadcasts
 * that list as JSON to the target object. Buy looks up the product and derives a name and
 * description from the cargo string or the gold and month card tables. It then fills U8PayParams
 * and calls U8Warpper.Instance.Pay. OnCallU8BuyCallback later broadcasts success or error, using
 * the product id and cargo remembered by the latest Buy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Funplus;
using Funplus.Abstract;
using HSMiniJSON;
using I2.Loc;
using UI;
using UnityEngine;

public class U8IapAndroid : BasePaymentWrapper {
    private const string FUNC_PAYMENT_INITIALIZE_SUCCESS =
        "OnPaymentInitializeSuccess";
    private const string FUNC_PAYMENT_INITIALIZE_ERROR =
        "OnPaymentInitializeError";
    private const string FUNC_NAME_PURCHASE_ERROR = "OnPaymentPurchaseError";
    private const string FUNC_NAME_PAYMENT_PURCHASE_SUCCESS =
        "OnPaymentPurchaseSuccess";
    /// <summary>
    /// The same fixed error payload is broadcast for every kind of purchase failure in this class.
    /// </summary>
    private const string ERROR_MESSAGE =
        "{errorCode:9999, errorMsg:\"\", errorLocalizedMsg:\"\"}";
    private string _targetGameObjectName;

    private GameObject _targetGameObject;
    private static U8IapAndroid _instance = null;
    private U8IAPMonoHelper _monoHelper;
    /// <summary>
    /// _productId and _throughCargo hold only the most recent Buy. A second Buy before the first
    /// result arrives overwrites them, and the callback then reports the newer values.
    /// </summary>
    private string _productId = string.Empty;
    private string _throughCargo = string.Empty;

    /// <summary>
    /// The product list is shared by StartHelper, GetProductData and Buy. It starts empty and each
    /// rebuild replaces it, so Buy finds no product until StartHelper has run.
    /// </summary>
    private List<Dictionary<string, object>> _allProductData =
        new List<Dictionary<string, object>>();

    private static readonly object locker = new object();

    private void Log(string log) {
        Debug.Log(log);
    }

    public override void RestoreIAPCompletedTransactions() { }

    public override bool GetSubsRenewing(string productId) {
        return false;
    }

    public override bool CanCheckSubs() {
        return false;
    }

    public override bool CanMakePurchases() {
        return true;
    }

    public override void SetCurrencyWhitelist(string whitelist) { }

    public override void Buy(string productId, string throughCargo) {
        D.error("have not implement");
    }

    /// <summary>
    /// Caches the object found by name. Unity's overloaded null check makes it search again once
    /// the cached object is destroyed, and SetGameObject must have set the name first.
    /// </summary>
    private GameObject TargetGameObject {
        get {
            if (!_targetGameObject) {
                _targetGameObject = GameObject.Find(_targetGameObjectName);
            }

            return _targetGameObject;
        }
    }

    public override void SetGameObject(string gameObjectName) {
        _targetGameObjectName = gameObjectName;
    }

    /// <summary>
    /// Creates the wrapper on first access, and later accesses return that same object.
    /// </summary>
    public static U8IapAndroid Instance {
        get {
            if (_instance == null) {
                lock (locker) {
                    _instance = new U8IapAndroid();
                }
            }

            return _instance;
        }
    }

    /// <summary>
    /// The helper object is created only once and kept across scene loads, because its name is
    /// later handed to U8Warpper.Pay for the result message.
    /// </summary>
    public override void StartHelper() {
        Log("StartHelper");
        if (!_monoHelper) {
            GameObject go = new GameObject("InstanceU8IAPMonoHelper");
            UnityEngine.Object.DontDestroyOnLoad(go);
            _monoHelper = go.AddComponent<U8IAPMonoHelper>();
        }

        // The config tables are used when both config files exist and yield at least one product;
        // otherwise the PaymentManager defaults replace the list.
        if (!BuildProductListFromConfigFiles()) {
            BuildProductListFromCode();
        }

        var jsonProductData = Json.Serialize(_allProductData);
        // Initialize success is broadcast even when the list ended up empty, so receivers must
        // accept an empty JSON array.
        TargetGameObject.BroadcastMessage(FUNC_PAYMENT_INITIALIZE_SUCCESS, jsonProductData);
        Log("u8IAP product list: " + jsonProductData);
    }

    private string ReceiptRequestServerUrl {
        get { return SettingReader.Instance.GetWechatURL(); }
    }

    private string AppId {
        get {
            return SettingReader.Instance.GetU8PaymentAppId(
                U8Warpper.Instance.GetCurrChannel().ToString(),
                CustomDefine.VNE);
        }
    }

    /// <summary>
    /// Requires both iap_platform.json and iap_price_default.json under the local path before
    /// reading the "wechat" platform entries. Entries without a default price are logged and
    /// skipped, and true means at least one product was added.
    /// </summary>
    private bool BuildProductListFromConfigFiles() {
        Log("BuildProductListFromConfigFiles");
        if (System.IO.File.Exists(
                NetApi.inst.BuildLocalPath("iap_platform.json")) &&
            System.IO.File.Exists(
                NetApi.inst.BuildLocalPath("iap_price_default.json"))) {
            _allProductData = new List<Dictionary<string, object>>();
            var iapPlatformInfos =
                ConfigManager.inst.DB_IAPPlatform.GetAll("wechat");
            foreach (var iapPlatform in iapPlatformInfos) {
                var iapPrice = ConfigManager.inst.DB_IAPPrice.Get(
                    iapPlatform.product_id);
                if (iapPrice == null) {
                    D.error(string.Format(
                        "cannot find product default price : {0}",
                        iapPlatform.product_id));
                    continue;
                }

                var price = iapPrice.cny;
                // Micros are the cny price times one million, truncated toward zero, so a price of
                // 6 gives 6000000.
                var priceMicros = (long)(price * 1000000);
                // Uses the same keys as BuildProductListFromCode. Buy later reads price_amount
                // back as a string and parses it.
                Dictionary<string, object> productData =
                    new Dictionary<string, object>() {
                        {"productId", iapPlatform.product_id},
                        {"title", string.Empty},
                        {"description", string.Empty},
                        {"price_currency_code", "CNY"},
                        {"price", string.Format("CNY {0}", price)},
                        {"price_amount", price.ToString()},
                        {"price_amount_micros", priceMicros},
                    };
                _allProductData.Add(productData);
            }

            return _allProductData.Count > 0;
        }

        return false;
    }

    /// <summary>
    /// Builds the fallback list from PaymentManager's default price map, keyed by product id and
    /// always priced in CNY. An empty map leaves the list empty.
    /// </summary>
    private void BuildProductListFromCode() {
        Log("BuildProductListFromCode");
        _allProductData = new List<Dictionary<string, object>>();
        Dictionary<string, double> prices =
            PaymentManager.Instance.GetDefaultPrices();
        foreach (var productPrice in prices) {
            Dictionary<string, object> productData =
                new Dictionary<string, object>() {
                    {"productId", productPrice.Key},
                    {"title", string.Empty},
                    {"description", string.Empty},
                    {"price_currency_code", "CNY"},
                    {"price", string.Format("CNY {0}", productPrice.Value)},
                    {"price_amount", productPrice.Value.ToString()},
                    {"price_amount_micros", (long)(1000000 * productPrice.Value)},
                };
            _allProductData.Add(productData);
        }
    }

    /// <summary>
    /// Does a linear search that returns the first entry whose productId matches exactly, or null
    /// when none does.
    /// </summary>
    private Dictionary<string, object> GetProductData(string productId) {
        foreach (var product in _allProductData) {
            if (product.ContainsKey("productId") &&
                product["productId"].ToString() == productId) {
                return product;
            }
        }

        return null;
    }

    public override void Buy(string productId, string serverId,
        string throughCargo) {
        Log(string.Format("Buy {0} {1} {2}", productId, serverId, throughCargo));
        Dictionary<string, object> productData = GetProductData(productId);
        // A missing product stops the purchase with only a logged error; no error message is
        // broadcast to the target.
        if (_allProductData == null || _allProductData.Count == 0 ||
            productData == null) {
            D.error("can not find product");
            return;
        }

        if (GameEngine.IsReady()) {
            UI.UIManager.inst.HideSystemBlocker();
        }

        // The package type is the second |-separated field and is read only when the cargo has at
        // least three fields. "a|12|b" gives "12", while "a|12" gives an empty type and falls
        // through to the gold and month card lookup.
        var cargoArgs = throughCargo.Split('|');
        var packageType = string.Empty;
        if (cargoArgs.Length > 2) {
            packageType = cargoArgs[1];
        }

        var productName = string.Empty;
        var productDesc = string.Empty;
        int iPackageType = 0;
        // A non-numeric type leaves iPackageType at 0. That still takes the package branch but
        // skips the daily recharge lookup.
        int.TryParse(packageType, out iPackageType);
        if (!string.IsNullOrEmpty(packageType))
        {
            IAPStorePackage package =
                IAPStorePackagePayload.Instance.GetPackage(iPackageType);
            if (package != null) {
                productName = productDesc =
                    ScriptLocalization.Get(package.group.name);
            }

            if (iPackageType > 0) {
                var dailyPackage =
                    IAPDailyRechargePackagePayload.Instance.GetDailyRechargePackage(
                        iPackageType);
                if (dailyPackage != null) {
                    var dailyPackageType = dailyPackage.type;
                    // Daily types 1, 2 and 3 map to the mega, super and royal name keys through
                    // type minus one, and the chosen key is then localized. A daily match replaces
                    // any store package name found above.
                    if (dailyPackageType >= 1 && dailyPackageType <= 3) {
                        switch (dailyPackageType - 1) {
                            case 0:
                                productName = productDesc =
                                    "iap_daily_gift_pack_mega_name";
                                break;
                            case 1:
                                productName = productDesc =
                                    "iap_daily_gift_pack_super_name";
                                break;
                            case 2:
                                productName = productDesc =
                                    "iap_daily_gift_pack_royal_name";
                                break;
                        }
                        productName = productDesc = ScriptLocalization.Get(productName);
                    }
                }
            }

            // If either text is still empty, both fall back to the fixed placeholder, so this
            // branch never passes an empty name on.
            if (string.IsNullOrEmpty(productName) ||
                string.IsNullOrEmpty(productDesc)) {
                productName = "Unkonw";
                productDesc = "Unkonw";
            }
        }
        else {
            IAPGoldInfo goldPackage =
                ConfigManager.inst.DB_IAPGold.GetByProductId(productId);
            if (goldPackage != null) {
                // A gold package gets a fixed label followed by its gold amount, used as both name
                // and description.
                productName = productDesc = "金币 x" + goldPackage.gold;
            }
            else {
                IAPMonthCardInfo monthCard =
                    ConfigManager.inst.DB_IAPMonthCard
                        .GetIAPMonthCardInfoByProductId(productId);
                if (monthCard != null) {
                    productName = Utils.XLAT(monthCard.name);
                    productDesc = Utils.XLAT(monthCard.description);
                }
            }
        }

        Log("Product name  is " + productName);
        _productId = productId;
        _throughCargo = throughCargo;
        U8PayParams pp = new U8PayParams();
        pp.productId = productId;
        pp.productDesc = productDesc;
        pp.productName = productName;
        pp.buyNum = 1;
        // The price reaches U8PayParams as a whole number. A price_amount of "30" gives 30, "6.4"
        // gives 6, and an unparsable string leaves 0.
        var priceString = productData["price_amount"].ToString();
        double dPrice = 0;
        double.TryParse(priceString, out dPrice);
        var iPrice = Mathf.RoundToInt((float)dPrice);
        Log("Product price is " + iPrice);
        pp.price = iPrice;
        Dictionary<string, string> userInfo =
            AccountManager.Instance.GetUserInfo();
        // These defaults apply when AccountManager returns no user info; serverName becomes "K"
        // plus the serverId argument, for example "K12".
        pp.serverId = string.Empty;
        pp.serverName = "K" + serverId;
        pp.roleId = string.Empty;
        pp.roleName = string.Empty;
        pp.roleLevel = 0;
        pp.vip = "1";
        // When user info is present, every key is read with the indexer, so a missing key throws,
        // and a non-integer roleLevel makes int.Parse throw.
        if (userInfo != null) {
            pp.serverId = userInfo["serverId"];
            pp.serverName = userInfo["serverName"];
            pp.roleId = userInfo["roleId"];
            pp.roleName = userInfo["roleName"];
            pp.roleLevel = int.Parse(userInfo["roleLevel"]);
            pp.vip = userInfo["vip"];
        }

        // The helper object's name and a callback method name go to U8Warpper so that the result
        // can be delivered back by name.
        var gameObejctName = _monoHelper.gameObject.name;
        // The extension JSON carries roleId as fpid, the channel app id, the serverId argument as
        // appservid, and the cargo unchanged.
        Dictionary<string, string> exDict = new Dictionary<string, string>();
        exDict.Add("fpid", pp.roleId);
        exDict.Add("appid", AppId);
        exDict.Add("appservid", serverId);
        exDict.Add("through_cargo", throughCargo);
        pp.extension = Utils.Object2Json(exDict);
        Log("Product param is " + pp);
        U8Warpper.Instance.Pay(pp, gameObejctName, "OnCallWechatBuyCallback");
    }


    /// <summary>
    /// Hides the blocker at once, then after the 2.0 delay parses the result and treats only status
    /// "1" as success. Success reports the product id and cargo saved by the latest Buy. Any other
    /// status, or JSON that cannot be parsed, broadcasts the fixed error payload.
    /// </summary>
    public void OnCallU8BuyCallback(string result) {
        Log(string.Format("OnCallWechatBuyCallback({0})", result));
        if (GameEngine.IsReady()) {
            UI.UIManager.inst.HideSystemBlocker();
        }

        Utils.ExecuteInSecs(2.0f, () => {
            Hashtable hashTable =
                Utils.Json2Object(result, true) as Hashtable;
            if (hashTable != null &&
                hashTable.ContainsKey("status") &&
                hashTable["status"].ToString() == "1") {
                var data = new Dictionary<string, object>() {
                    {"product_id", _productId},
                    {"through_cargo", _throughCargo},
                };
                var jsonData = Json.Serialize(data);
                TargetGameObject.BroadcastMessage(
                    FUNC_NAME_PAYMENT_PURCHASE_SUCCESS, jsonData);
                Log(string.Format("BroadcastMessage Success: {0}", jsonData));
            } else {
                TargetGameObject.BroadcastMessage(FUNC_NAME_PURCHASE_ERROR,
                    ERROR_MESSAGE);
                Log("u8 payment return failed");
            }
        });
    }
}
