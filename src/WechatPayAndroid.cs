/*
 * Runs WeChat payments on Android through a native WechatFacade class named after the bundle id,
 * with a signing server in between. StartHelper runs after SetGameObject: it creates the
 * persistent WechatAndroidMonoHelper, initializes the native side, builds the product list and
 * broadcasts it. Buy checks native support, then RequestReceiptDetail posts the order to the
 * signing server. An "ok" reply sends the signed data and the order fields to the native Pay call.
 * The native result comes back through the helper object to OnCallWechatBuyCallback, and after a
 * two-second coroutine delay the target object gets a success or error broadcast.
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

public class WechatPayAndroid : BasePaymentWrapper {
    private const string FUNC_PAYMENT_INITIALIZE_SUCCESS =
        "OnPaymentInitializeSuccess";
    private const string FUNC_PAYMENT_INITIALIZE_ERROR =
        "OnPaymentInitializeError";
    private const string FUNC_NAME_PURCHASE_ERROR = "OnPaymentPurchaseError";
    private const string FUNC_NAME_PAYMENT_PURCHASE_SUCCESS =
        "OnPaymentPurchaseSuccess";
    private const string ERROR_MESSAGE =
        "{errorCode:9999, errorMsg:\"\", errorLocalizedMsg:\"\"}";

    /// <summary>
    /// Created on first access and then reused. WechatAndroidMonoHelper reaches the wrapper through
    /// Instance, so native results arrive at this same object.
    /// </summary>
    private static WechatPayAndroid _instance = null;
    private string _targetGameObjectName;
    private GameObject _targetGameObject;
    /// <summary>
    /// The helper's name is given to the native Pay call, and the helper also runs the delay
    /// coroutine, so it must exist before any purchase result arrives.
    /// </summary>
    private WechatAndroidMonoHelper _monoHelper;

    /// <summary>
    /// RequestReceiptDetail reads the order amount from this list. It starts empty and each
    /// StartHelper replaces it.
    /// </summary>
    private List<Dictionary<string, object>> _allProductData =
        new List<Dictionary<string, object>>();

    private static readonly object locker = new object();

    private void Log(string log) {
        Debug.Log(log);
    }

    public override bool GetSubsRenewing(string productId) {
        return false;
    }

    public override bool CanCheckSubs() {
        return false;
    }

    /// <summary>
    /// Returns the first entry whose productId matches exactly, or null.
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

    public override void RestoreIAPCompletedTransactions() { }

    public static WechatPayAndroid Instance {
        get {
            if (_instance == null) {
                lock (locker) {
                    _instance = new WechatPayAndroid();
                }
            }

            return _instance;
        }
    }

    /// <summary>
    /// A configured PaymentUrl plus the fixed path takes precedence; otherwise the SDK environment
    /// picks the sandbox or production default. PaymentUrl is joined as is, so a trailing slash in
    /// it yields a double slash.
    /// </summary>
    private string ReceiptRequestServerUrl {
        get {
            if (!string.IsNullOrEmpty(PaymentManager.Instance.PaymentUrl)) {
                return PaymentManager.Instance.PaymentUrl +
                       "/payment/wechat_sign_data/";
            }

            if (FunplusSdk.Instance.Environment == "sandbox") {
                return
                    "https://payment-sandbox.payments.example/payment/wechat_sign_data/";
            }

            return
                "https://payment-cn.payments.example/payment/wechat_sign_data/";
        }
    }

    /// <summary>
    /// Follows the same precedence as the URL: a configured PaymentAppId first, else a fixed id for
    /// each environment.
    /// </summary>
    private string AppId {
        get {
            if (!string.IsNullOrEmpty(PaymentManager.Instance.PaymentAppId)) {
                return PaymentManager.Instance.PaymentAppId;
            }

            if (FunplusSdk.Instance.Environment == "sandbox") {
                return "156";
            }

            return "10";
        }
    }

    /// <summary>
    /// Prefixes the settings value with "wx", so an id of "abc" becomes "wxabc"; the stored value
    /// must therefore not include the prefix.
    /// </summary>
    private string WechatAppId {
        get {
            string id = SettingReader.Instance.GetWechatAppId();
            return "wx" + id;
        }
    }

    /// <summary>
    /// Caches the object found by the name from SetGameObject. Unity's null check makes it search
    /// again after that object is destroyed.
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

    public override bool CanMakePurchases() {
        return true;
    }

    public override void SetCurrencyWhitelist(string whitelist) { }

    /// <summary>
    /// The native Init is queued before the product list is built. The sandbox step runs only when
    /// the SDK environment is "sandbox".
    /// </summary>
    public override void StartHelper() {
        Log("StartHelper");
        if (!_monoHelper) {
            GameObject go =
                new GameObject("InstanceWechatAndroidMonoHelper");
            UnityEngine.Object.DontDestroyOnLoad(go);
            _monoHelper = go.AddComponent<WechatAndroidMonoHelper>();
        }

        CallWechatInit(WechatAppId);
        if (FunplusSdk.Instance.Environment == "sandbox") {
            CallWechatSetSandBox();
        }

        if (!BuildProductListFromConfigFiles()) {
            BuildProductListFromCode();
        }

        // Initialize success is broadcast even when both builders produced no products.
        var jsonProductData = Json.Serialize(_allProductData);
        TargetGameObject.BroadcastMessage(FUNC_PAYMENT_INITIALIZE_SUCCESS,
            jsonProductData);
        Log("wechat product list: " + jsonProductData);
    }

    /// <summary>
    /// Both files must exist locally. With config merge on, product ids come from the new platform
    /// table resolved for PaymentManager's project; otherwise they come from the platform table's
    /// "alipay" entries. Products without a default price are logged and skipped, and true means at
    /// least one product was added.
    /// </summary>
    private bool BuildProductListFromConfigFiles() {
        Log("BuildProductListFromConfigFiles");
        if (System.IO.File.Exists(
                NetApi.inst.BuildLocalPath("iap_platform.json")) &&
            System.IO.File.Exists(
                NetApi.inst.BuildLocalPath("iap_price_default.json"))) {
            _allProductData = new List<Dictionary<string, object>>();

            var isOpenMerge = PaymentManager.Instance.IsOpenConfigMerge;
            if (isOpenMerge) {
                var iapPlatformNewInfos =
                    ConfigManager.inst.DB_IAPPlatform_New.GetAll();
                foreach (var iapPlatform in iapPlatformNewInfos) {
                    var project = PaymentManager.Instance.Project;
                    var productID = iapPlatform.GetProductID(project);
                    var iapPrice = ConfigManager.inst.DB_IAPPrice.Get(productID);
                    if (iapPrice == null) {
                        D.error(string.Format(
                            "cannot find product default price : {0}",
                            productID));
                        continue;
                    }

                    var price = iapPrice.cny;
                    // A cny price of 30 gives 30000000 micros, and the cast truncates any
                    // fraction.
                    var priceMicros = (long)(price * 1000000);
                    Dictionary<string, object> productData =
                        new Dictionary<string, object>() {
                            {"productId", productID},
                            {"title", string.Empty},
                            {"description", string.Empty},
                            {"price_currency_code", "CNY"},
                            {"price", string.Format("CNY {0}", price)},
                            {"price_amount", price.ToString()},
                            {"price_amount_micros", priceMicros},
                        };
                    _allProductData.Add(productData);
                }
            }
            else {
                var iapPlatformInfos =
                    ConfigManager.inst.DB_IAPPlatform.GetAll(
                        "alipay"); //国内内购也是alipay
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
                    var priceMicros = (long)(price * 1000000);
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
            }

            return _allProductData.Count > 0;
        }

        return false;
    }

    /// <summary>
    /// Builds the fallback list from PaymentManager's default price map, always in CNY. An empty
    /// map leaves no products.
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

    public override void Buy(string productId, string throughCargo) {
        D.error("have not implement");
    }

    public override void Buy(string productId, string serverId,
        string throughCargo) {
        Log(string.Format("Buy {0} {1} {2}", productId, serverId, throughCargo));
        // An unsupported device gets both the error broadcast and a toast, and no server request
        // is made.
        var bWeChatSuPPort = CallWechatIsPaymentSupported();
        if (bWeChatSuPPort == false) {
            TargetGameObject.BroadcastMessage(FUNC_NAME_PURCHASE_ERROR,
                ERROR_MESSAGE);
            UIManager.inst.toast.Show(
                "没有安装微信或者微信版本过低");
            return;
        }

        // The app server id is the fourth |-separated field, so "a|b|c|42" yields "42". With fewer
        // than four fields only an error is logged, and the target receives no purchase message.
        var split = throughCargo.Split('|');
        if (split.Length >= 4) {
            var uid = AccountManager.Instance.FunplusID;
            var appServerId = split[3];
            RequestReceiptDetail(uid, appServerId, productId, throughCargo);
        }
        else {
            D.error(string.Format("invalid throughcargo: {0}", throughCargo));
        }
    }

    /// <summary>
    /// Shows the system blocker, which OnRequestReceiptDetailCallback hides again. productId must
    /// be in the product list, because its price_amount is sent as the amount.
    /// </summary>
    private void RequestReceiptDetail(string uid, string appServerId,
        string productId,
        string throughCargo) {
        if (GameEngine.IsReady()) {
            UI.UIManager.inst.ShowSystemBlocker();
        }

        Log(string.Format("RequestReceiptDetail({0},{1},{2},{3})", uid,
            appServerId, productId, throughCargo));
        // Each request gets its own persistent object to carry the HttpPostProcessor.
        var go = new GameObject();
        UnityEngine.Object.DontDestroyOnLoad(go);
        var httpPostProcessor = go.AddComponent<HttpPostProcessor>();
        var productData = GetProductData(productId);
        Hashtable data = new Hashtable() {
            {"uid", uid},
            {"appid", AppId},
            {"product_id", productId},
            {"through_cargo", throughCargo},
            {"amount", productData["price_amount"].ToString()},
            {"currency_code", "CNY"},
            {"country_code", "CN"},
            {"appservid", appServerId},
        };
        // The same table is passed as both the post data and the user data argument. The
        // callback's userData is later serialized into the native Pay call, and that is where
        // product_id and through_cargo come back from.
        httpPostProcessor.DoPost(ReceiptRequestServerUrl,
            data, data,
            OnRequestReceiptDetailCallback);
    }

    /// <summary>
    /// Continues only when the request succeeded and the reply's status is "ok". The reply's data
    /// field is the signed detail, and it goes to CallWechatBuy together with userData as JSON; any
    /// other outcome broadcasts the error payload.
    /// </summary>
    private void OnRequestReceiptDetailCallback(bool result, Hashtable data,
        Hashtable userData) {
        if (GameEngine.IsReady()) {
            UI.UIManager.inst.HideSystemBlocker();
        }

        Log(string.Format("OnRequestReceiptDetailCallback({0},{1},{2})", result,
            Utils.Object2Json(data),
            Utils.Object2Json(userData)));
        if (result && data != null && data.ContainsKey("status") &&
            data["status"].ToString() == "ok") {
            var detailSigned = data["data"].ToString();
            CallWechatBuy(detailSigned, Utils.Object2Json(userData));
        }
        else {
            TargetGameObject.BroadcastMessage(FUNC_NAME_PURCHASE_ERROR,
                ERROR_MESSAGE);
        }
    }


    /// <summary>
    /// Makes no server call: the result is only logged, and the success callback runs at once with
    /// result true and null data.
    /// </summary>
    private void RequestProcessReceipt(string wechatPayResult,
        Hashtable userData) {
        Log(string.Format("RequestProcessReceipt : {0}", wechatPayResult));
        OnRequestProcessReceiptCallback(true, null, userData);
    }

    /// <summary>
    /// Builds the success message from userData's product_id and through_cargo, which are parsed
    /// out of the user_data field of the native result. When result is false, nothing is sent.
    /// </summary>
    private void OnRequestProcessReceiptCallback(bool result, Hashtable data,
        Hashtable userData) {
        if (result) {
            var data2 = new Dictionary<string, object>() {
                {"product_id", userData["product_id"].ToString()},
                {"through_cargo", userData["through_cargo"].ToString()},
            };
            var jsonData = Json.Serialize(data2);
            TargetGameObject.BroadcastMessage(
                FUNC_NAME_PAYMENT_PURCHASE_SUCCESS, jsonData);
            Log(string.Format("BroadcastMessage Success: {0}", jsonData));
        }
    }

    /// <summary>
    /// Resolves the facade as the bundle id plus ".WechatFacade" and calls it on the current
    /// thread, unlike Init and Pay, which go through runOnUiThread.
    /// </summary>
    private bool CallWechatIsPaymentSupported() {
        var bundleId = SettingReader.Instance.GetBundleID();
        AndroidJavaClass jc = new AndroidJavaClass(
            bundleId + ".WechatFacade");
        var result = jc.CallStatic<bool>("IsPaymentSupported");
        return result;
    }

    /// <summary>
    /// Init needs the activity, so this fetches UnityPlayer.currentActivity and queues the facade
    /// call on the Android UI thread. This method returns before Init has run.
    /// </summary>
    private void CallWechatInit(string appId) {
        Log(string.Format("CallWechatInit({0})", appId));
        var player =
            new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        var unityActivity =
            player.GetStatic<AndroidJavaObject>("currentActivity");
        unityActivity.Call("runOnUiThread",
            new AndroidJavaRunnable(() => {
                var bundleId =
                    SettingReader.Instance.GetBundleID();
                AndroidJavaClass jc =
                    new AndroidJavaClass(bundleId +
                                         ".WechatFacade");
                jc.CallStatic("Init", unityActivity,
                    appId);
            }));
    }

    private void CallWechatSetSandBox() {
        Log("CallWechatSetSandBox");
    }

    /// <summary>
    /// The helper's name is read before queuing because the runnable executes on the Android UI
    /// thread, where the Unity API must not be used. The native side receives that name and the
    /// callback method name for its reply.
    /// </summary>
    private void CallWechatBuy(string detailSigned, string jsonUserData) {
        Log(string.Format("CallWechatBuy({0},{1})", detailSigned, jsonUserData));
        var player =
            new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        var unityActivity =
            player.GetStatic<AndroidJavaObject>("currentActivity");
        var gameObejctName = _monoHelper.gameObject.name;
        unityActivity.Call("runOnUiThread",
            new AndroidJavaRunnable(() => {
                var bundleId =
                    SettingReader.Instance.GetBundleID();
                AndroidJavaClass jc =
                    new AndroidJavaClass(bundleId +
                                         ".WechatFacade");
                jc.CallStatic("Pay",
                    detailSigned, jsonUserData, gameObejctName,
                    "OnCallWechatBuyCallback");
            }));
    }

    /// <summary>
    /// Waits two seconds through the helper's coroutine, then accepts only status "1". On success,
    /// the user_data JSON is parsed back and wechatpay_result is re-serialized before calling
    /// RequestProcessReceipt. Unparsable results and all other statuses broadcast the error
    /// payload.
    /// </summary>
    public void OnCallWechatBuyCallback(string result) {
        Log(string.Format("OnCallWechatBuyCallback({0})", result));
        _monoHelper.StartCoroutine(DelayCall(2.0f, () => {
            Hashtable hashTable =
                Utils.Json2Object(result, true) as Hashtable;
            if (hashTable != null &&
                hashTable.ContainsKey("status") &&
                hashTable["status"].ToString() == "1") {
                Hashtable userData =
                    Utils.Json2Object(hashTable["user_data"].ToString(), true)
                        as Hashtable;
                this.RequestProcessReceipt(
                    Utils.Object2Json(hashTable["wechatpay_result"]),
                    userData);
            }
            else {
                TargetGameObject.BroadcastMessage(FUNC_NAME_PURCHASE_ERROR,
                    ERROR_MESSAGE);
                Log("wechat payment return failed");
            }
        }));
    }

    /// <summary>
    /// Waits the given seconds of scaled game time, then runs the callback if one was given. The
    /// coroutine stops if the helper object is destroyed first.
    /// </summary>
    private IEnumerator DelayCall(float delayTime, Action callback) {
        yield return new WaitForSeconds(delayTime);

        if (callback != null) {
            callback.Invoke();
        }
    }
}
