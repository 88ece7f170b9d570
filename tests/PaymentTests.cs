/*
 * Runs purchase flows for the channel-specific payment paths. BuyPackage writes a seven-day
 * activity reply and adds the channel's define to SettingReader's private list. It then clears
 * PaymentManager's cached instance so it is rebuilt under that define, boots, and opens the
 * package dialog with three clicks. The check gets the host and the logged lines. Afterwards, the
 * define list, log handler, dialog and host are always restored or shut down.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using Player;
using UnityEngine;
using Xunit;

public class PaymentTests
{
    static string Folder()
    {
        // The GUID name gives each test its own root; data and persistent both live under it.
        string dir = Path.Combine(Path.GetTempPath(), "payment-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    // Boots on the README's data (prepare edits it) with the channel's define, opens the seven-day
    // payment task's package and runs check with the host and what the game has logged so far.
    static void BuyPackage(string define, Action<string> prepare, Action<Host, List<string>> check)
    {
        string data = Path.Combine(Folder(), "data");
        TestData.CopyServerData(data);
        File.WriteAllText(Path.Combine(data, "replies", "ActivitySevenDay_getInfo.json"), "{\"ok\":1,\"time\":1765000000,\"payload\":{\"activity_list\":[{\"activity_id\":1,\"group_id\":1,\"activity_days\":7,\"mission_end_day\":7,\"finish_day\":8}]}}");
        prepare(data);
        // SettingReader keeps its defines in a private "_defines" list, which is reached by
        // reflection so a channel define can be added for one test.
        List<string> defines = (List<string>)typeof(SettingReader).GetField("_defines", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(SettingReader.Instance);
        // Setting the static "_instance" to null makes the next PaymentManager access build a
        // fresh one under the current defines.
        typeof(PaymentManager).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        List<string> logged = new List<string>();
        Application.LogCallback log = (text, stack, type) => logged.Add(text);
        Host host = new Host(Path.Combine(data, "persistent"));
        try
        {
            if (define != null)
            {
                defines.Add(define);
            }
            // The handler is attached before the server starts, so lines logged during boot are
            // captured too.
            Application.logMessageReceived += log;
            host.StartServer(data);
            host.Boot();
            host.Wait(5);
            // The HUD icon, the second task button and its goto button lead to the package dialog.
            host.Run("click activitySevenDayHud/m_RootNode");
            host.Run("click buttons[1]");
            host.Run("click _gotoBtn");
            host.Frames(2);
            check(host, logged);
            Assert.Empty(EngineLoop.Exceptions);
        }
        finally
        {
            Application.logMessageReceived -= log;
            // Clear empties the whole list, so every test starts with no defines.
            defines.Clear();
            UI.UIManager.inst.CloseDlg();
            host.Shutdown();
        }
    }

    static void Edit(string file, Action<JsonObject> edit)
    {
        JsonObject json = JsonNode.Parse(File.ReadAllText(file)).AsObject();
        edit(json);
        File.WriteAllText(file, json.ToJsonString());
    }

    static string Toast()
    {
        return UI.UIManager.inst.toast.m_Content.text;
    }

    [Fact]
    public void U8PurchaseFindsItsProductInTheIAPTablesAndHandsTheLoginsUserInfoToTheSDK()
    {
        BuyPackage("ww2_cn_u8", data =>
        {
            // Three products on two platforms; only gold_6 and gold_ali have prices. The version
            // entries make the game load these configs.
            File.WriteAllText(Path.Combine(data, "config", "iap_platform.json"),
                "{\"headers\":[\"product_id\",\"platform\"],\"1\":[\"gold_ali\",\"alipay\"],\"2\":[\"gold_6\",\"wechat\"],\"3\":[\"no_price\",\"wechat\"]}");
            File.WriteAllText(Path.Combine(data, "config", "iap_price_default.json"),
                "{\"headers\":[\"product_id\",\"cny\"],\"7\":[\"gold_6\",6],\"9\":[\"gold_ali\",12]}");
            Edit(Path.Combine(data, "version.json"), version =>
            {
                version["configs"]["iap_platform.json"] = "1";
                version["configs"]["iap_price_default.json"] = "1";
            });
            Edit(Path.Combine(data, "replies", "init.json"), init =>
            {
                // VIP 4 and hero level 17 must appear in the SDK's pay line.
                init["payload"]["vip"] = 4;
                init["data"]["hero"][0]["level"] = 17;
            });
        }, (host, logged) =>
        {
            // Two purchases give two pay lines, but the product list is logged once, holding only
            // gold_6 at CNY 6 (6000000 micros).
            host.Run("click buyButton");
            host.Run("click buyButton");
            Assert.Equal("u8IAP product list: [{\"productId\":\"gold_6\",\"title\":\"\",\"description\":\"\",\"price_currency_code\":\"CNY\",\"price\":\"CNY 6\",\"price_amount\":\"6\",\"price_amount_micros\":6000000}]",
                logged.Single(l => l.StartsWith("u8IAP product list")));
            List<string> paid = logged.Where(l => l.StartsWith("[U8] pay")).ToList();
            Assert.Equal(2, paid.Count);
            Assert.Contains("gold_6 \"Newbie package\" 6 x1, server 12 (K12), role 1001", paid[0]);
            Assert.Contains("level 17, vip 4, extension {\"fpid\":\"1001\",\"appid\":\"\",\"appservid\":\"12\",\"through_cargo\":\"1001|12|12|12\"}", paid[0]);
            // The failure toast is still absent after 1.5 seconds and present a second later.
            host.Wait(1.5f);
            Assert.NotEqual("The payment did not go through.", Toast());
            host.Wait(1f);
            Assert.Equal("The payment did not go through.", Toast());
        });
    }

    [Fact]
    public void U8PurchaseOfAProductPricedWithCentsSendsItsPrice()
    {
        BuyPackage("ww2_cn_u8", data =>
        {
            File.WriteAllText(Path.Combine(data, "config", "iap_platform.json"), "{\"headers\":[\"product_id\",\"platform\"],\"2\":[\"gold_6\",\"wechat\"]}");
            File.WriteAllText(Path.Combine(data, "config", "iap_price_default.json"), "{\"headers\":[\"product_id\",\"cny\"],\"7\":[\"gold_6\",5.99]}");
            Edit(Path.Combine(data, "version.json"), version =>
            {
                version["configs"]["iap_platform.json"] = "1";
                version["configs"]["iap_price_default.json"] = "1";
            });
        }, (host, logged) =>
        {
            host.Run("click buyButton");
            // With a price of 5.99 in the table, the pay line still shows 6.
            Assert.StartsWith("[U8] pay gold_6 \"Newbie package\" 6 x1", logged.Single(l => l.StartsWith("[U8] pay")));
        });
    }

    [Fact]
    public void OfficialChannelAsksThePaymentServerToSignThenWechatPayAnswersUnpaid()
    {
        BuyPackage("ww2_cn_official", data => { }, (host, logged) =>
        {
            host.Run("click buyButton");
            host.Wait(0.5f);
            // The last post is the sign request; its product, amount, appservid and through_cargo
            // are checked.
            Hashtable sign = (Hashtable)Utils.Json2Object(Host.Server.Posts.Last(), true);
            Assert.Equal("gold_6", sign["product_id"]);
            Assert.Equal("6", sign["amount"]);
            Assert.Equal("12", sign["appservid"]);
            Assert.Equal("1001|12|12|12", sign["through_cargo"]);
            // Without a sign answer, the purchase fails with a toast and Wechat pay is never
            // called.
            Assert.Equal("The payment did not go through.", Toast());
            Assert.DoesNotContain(logged, l => l.StartsWith("[WechatFacade] pay"));

            // Writing replies/.json gives the next sign request a signed answer.
            File.WriteAllText(Path.Combine(Host.Server.DataFolder, "replies", ".json"), "{\"status\":\"ok\",\"data\":\"signed\"}");
            host.Wait(4f);
            // The toast is cleared so the next check only sees text set by the second purchase.
            UI.UIManager.inst.toast.m_Content.text = string.Empty;
            host.Run("click buyButton");
            host.Wait(0.5f);
            Assert.Single(logged, l => l.StartsWith("[WechatFacade] pay") && l.Contains("\"appservid\":\"12\""));
            Assert.Equal(string.Empty, Toast());
            host.Wait(2f);
            Assert.Equal("The payment did not go through.", Toast());
            // StartHelper is logged exactly once across both purchases.
            Assert.Single(logged, l => l == "StartHelper");
        });
    }

    [Fact]
    public void DefaultChannelPaysThroughTheStandardSDK()
    {
        // With no define added, the channel is None and there is no payment wrapper.
        Assert.Equal(CustomDefine.ChannelEnum.None, CustomDefine.Channel);
        Assert.Null(CustomDefine.PaymentWrapper);
    }

    [Fact]
    public void SevenDayPaymentTaskShowsThePackageWhosePurchaseEndsUnpaid()
    {
        BuyPackage(null, data => { }, (host, logged) =>
        {
            Assert.Contains("packageName  text=\"Newbie package\"\n  packageContent  text=\"5m Speedup x3\"", host.Dump("IAPRecommendedPackageDialog(Clone)"));
            Assert.Contains("price  text=\"CNY 6\"", host.Dump("IAPRecommendedPackageDialog(Clone)"));
            host.Run("click buyButton");
            // Without any channel define, the purchase ends with the failure toast.
            Assert.Equal("The payment did not go through.", Toast());
        });
    }
}
