using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Player;
using UnityEngine;
using Xunit;

public class PaymentTests
{
    class PaymentListener : MonoBehaviour
    {
        public List<string> messages = new List<string>();

        void OnPaymentInitializeSuccess(string json)
        {
            messages.Add("init " + json);
        }

        void OnPaymentPurchaseSuccess(string json)
        {
            messages.Add("success " + json);
        }

        void OnPaymentPurchaseError(string json)
        {
            messages.Add("error " + json);
        }
    }

    static string Folder()
    {
        string dir = Path.Combine(Path.GetTempPath(), "payment-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    static PaymentListener StartU8Helper()
    {
        PaymentListener listener = new GameObject("PaymentListener").AddComponent<PaymentListener>();
        U8IapAndroid.Instance.SetGameObject("PaymentListener");
        U8IapAndroid.Instance.StartHelper();
        return listener;
    }

    static List<Hashtable> Products(PaymentListener listener)
    {
        string json = listener.messages.Single().Substring("init ".Length);
        return ((ArrayList)Utils.Json2Object(json, true)).Cast<Hashtable>().ToList();
    }

    [Fact]
    public void U8ProductListComesFromTheIAPTablesElseFromTheDefaultPrices()
    {
        string dir = Folder();
        File.WriteAllText(Path.Combine(dir, "iap_platform.json"),
            "{\"headers\":[\"product_id\",\"platform\"],\"1\":[\"gold_small\",\"wechat\"],\"2\":[\"gold_ali\",\"alipay\"],\"3\":[\"gold_big\",\"wechat\"],\"4\":[\"no_price\",\"wechat\"]}");
        File.WriteAllText(Path.Combine(dir, "iap_price_default.json"),
            "{\"headers\":[\"product_id\",\"cny\"],\"7\":[\"gold_small\",6],\"8\":[\"gold_big\",30],\"9\":[\"gold_ali\",12]}");
        new Host(dir);
        ConfigManager.inst.BuildDB();
        List<Hashtable> products = Products(StartU8Helper());
        Assert.Equal(new[] { "gold_small", "gold_big" }, products.Select(p => p["productId"]));
        Assert.Equal("CNY 30", products[1]["price"]);
        Assert.Equal(30000000L, products[1]["price_amount_micros"]);

        new Host(Folder());
        products = Products(StartU8Helper());
        Assert.Equal(PaymentManager.Instance.GetDefaultPrices().Keys, products.Select(p => (string)p["productId"]));
        Assert.Equal("CNY 648", products.Last()["price"]);
    }

    [Fact]
    public void U8PurchaseEndsInThePurchaseErrorAsBillingAnswersUnpaid()
    {
        Host host = new Host(Folder());
        new GameObject("GameEngine").AddComponent<GameEngine>();
        PaymentListener listener = StartU8Helper();
        listener.messages.Clear();
        U8IapAndroid.Instance.Buy("gold_6", "3", "1001");
        host.Wait(1.5f);
        Assert.Empty(listener.messages);
        host.Wait(1f);
        Assert.Equal("error {errorCode:9999, errorMsg:\"\", errorLocalizedMsg:\"\"}", listener.messages.Single());
    }

    [Fact]
    public void DefaultChannelPaysThroughTheStandardSDK()
    {
        Assert.Equal(CustomDefine.ChannelEnum.None, CustomDefine.Channel);
        Assert.Null(CustomDefine.PaymentWrapper);
    }

    [Fact]
    public void SevenDayPaymentTaskShowsThePackageWhosePurchaseEndsUnpaid()
    {
        string data = Path.Combine(Folder(), "data");
        TestData.CopyServerData(data);
        File.WriteAllText(Path.Combine(data, "replies", "ActivitySevenDay_getInfo.json"), "{\"ok\":1,\"time\":1765000000,\"payload\":{\"activity_list\":[{\"activity_id\":1,\"group_id\":1,\"activity_days\":7,\"mission_end_day\":7,\"finish_day\":8}]}}");
        Host host = new Host(Path.Combine(data, "persistent"));
        try
        {
            host.StartServer(data);
            host.Boot();
            host.Wait(5);
            host.Run("click activitySevenDayHud/m_RootNode");
            host.Run("click buttons[1]");
            host.Run("click _gotoBtn");
            host.Frames(2);
            Assert.Contains("packageName  text=\"Newbie package\"\n  packageContent  text=\"5m Speedup x3\"", host.Dump("IAPRecommendedPackageDialog(Clone)"));
            Assert.Contains("price  text=\"CNY 6\"", host.Dump("IAPRecommendedPackageDialog(Clone)"));
            host.Run("click buyButton");
            Assert.Equal("The payment did not go through.", UI.UIManager.inst.toast.m_Content.text);
            Assert.Empty(EngineLoop.Exceptions);
        }
        finally
        {
            UI.UIManager.inst.CloseDlg();
            host.Shutdown();
        }
    }
}
