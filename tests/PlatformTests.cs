/*
 * Checks the game's platform integrations: payment wrapper choice, Adjust start-up and event
 * tracking, operation tracing, suspect verification popups, the clipboard popup, the debug
 * console, the log pipeline, the server time display and payment user info. Most tests copy the
 * fixture server data into a fresh temp folder, override single reply files with Write, and hand a
 * check to Run. Run starts a local server over that folder, optionally boots the game, and always
 * shuts the host down. Posted reads back what the client sent. Tests that change shared
 * singletons, such as SettingReader or the static Adjust fields, reset or restore them around the
 * test.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using com.adjust.sdk;
using Funplus;
using Ixnelix;
using Player;
using UI;
using UnityEngine;
using Xunit;

public class PlatformTests
{
    /// <summary>
    /// Each call creates its own GUID-named parent folder, so two calls with the same name never
    /// share a directory. It returns the full path of the created leaf.
    /// </summary>
    static string Temp(string name)
    {
        return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "platform-tests-" + Guid.NewGuid().ToString("N"), name)).FullName;
    }

    static string ServerData()
    {
        // A fresh copy per test lets a test overwrite reply files without affecting any other
        // test.
        string data = Temp("data");
        TestData.CopyServerData(data);
        return data;
    }

    static void Write(string data, string path, string text)
    {
        // File.WriteAllText does not create folders, so the parent of a nested path such as
        // "replies/init.json" is made first. An existing file is overwritten, which is how a test
        // replaces a fixture reply.
        Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(data, path)));
        File.WriteAllText(Path.Combine(data, path), text);
    }

    /// <summary>
    /// The server starts before Boot so that the requests sent during boot get replies. Passing
    /// boot as false skips start-up for tests that only need the server to record posts. The
    /// 5-second wait gives login and the first replies time to settle before check runs.
    /// </summary>
    static void Run(string data, bool boot, Action<Host> check)
    {
        Host host = new Host(Temp("persistent"));
        host.StartServer(data);
        try
        {
            if (boot)
            {
                host.Boot();
                host.Wait(5f);
            }
            check(host);
        }
        finally
        {
            // Runs even when check throws, so a failed assertion never leaves a host running into
            // the next test.
            host.Shutdown();
        }
    }

    static List<Hashtable> Posted(Host host, string action)
    {
        // Every recorded post is JSON with an "action" and a "params" object. All posts are
        // parsed, filtered by action and reduced to their params, in send order. Integer values
        // come back as long, which is why callers compare with 4L or 77L.
        return Host.Server.Posts.Select(p => (Hashtable)Utils.Json2Object(p, true)).Where(p => (string)p["action"] == action).Select(p => (Hashtable)p["params"]).ToList();
    }

    static void ResetAdjust()
    {
        // Clears the private static singleton so the next AdjustProxy.Instance is built anew and
        // reads the current settings. Nulling Adjust.started lets a test tell "never started"
        // apart from a start left over from an earlier test.
        typeof(AdjustProxy).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        Adjust.started = null;
        Adjust.trackedEvents.Clear();
    }

    [Fact]
    public void PaymentWrapperIsChosenByTheChannelDefine()
    {
        // Reaches the private define list of the shared SettingReader. The test relies on it being
        // empty, so it appends once and then swaps entry 0 for each channel.
        List<string> defines = (List<string>)typeof(SettingReader).GetField("_defines", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(SettingReader.Instance);
        try
        {
            defines.Add("ww2_cn_u8");
            // PaymentWrapper is read again after each change, so each assertion shows the mapping
            // for the define that is current at that moment.
            Assert.Same(U8IapAndroid.Instance, CustomDefine.PaymentWrapper);
            defines[0] = "ww2_cn_am";
            Assert.Same(AmazonIapAndroid.Instance, CustomDefine.PaymentWrapper);
            defines[0] = "ww2_cn_official";
            Assert.Same(WechatPayAndroid.Instance, CustomDefine.PaymentWrapper);
            defines[0] = "ww2_global_mj";
            // A channel with no matching wrapper yields null rather than a default wrapper.
            Assert.Null(CustomDefine.PaymentWrapper);
        }
        finally
        {
            // Emptying the list afterwards keeps the added define from changing other tests that
            // read the same singleton.
            defines.Clear();
        }
    }

    [Fact]
    public void GameStartStartsAdjustFromTheSettingsAndTellsTheSdkThePlayersLanguage()
    {
        // Reset comes before Run so the boot inside it is what starts Adjust.
        ResetAdjust();
        string data = ServerData();
        // The init reply supplies uid 1001 and language "de". The checks below expect these to
        // come out as the "fpid" callback parameter "1001" and as FunplusLanguage.German.
        Write(data, "replies/init.json", "{\"ok\":1,\"payload\":{\"uid\":1001,\"language\":\"de\"}}");
        Run(data, true, host =>
        {
            Assert.Equal("adjust-app-token", Adjust.started.appToken);
            Assert.Equal(AdjustEnvironment.Sandbox, Adjust.started.environment);
            // The secret array from the settings is compared element by element, in order.
            Assert.Equal(new long[] { 1, 101, 202, 303, 404 }, Adjust.started.appSecret);
            Assert.Equal("adjust-tracker", NetApi.inst.AdjustTracker);
            Assert.Equal(FunplusLanguage.German, FunplusSdk.Instance.GameLanguage);
            AdjustProxy.Instance.SendOpenEvent();
            AdjustProxy.Instance.TraceEvent("adjust-purchase");
            // Events are recorded in call order: the open event under its own token, then the
            // token passed to TraceEvent.
            Assert.Equal(new[] { "adjust-open-event", "adjust-purchase" }, Adjust.trackedEvents.Select(e => e.eventToken));
            Assert.Equal("1001", Adjust.trackedEvents[0].callbackParameters["fpid"]);
        });
    }

    [Fact]
    public void AdjustStaysOffWhenTheSettingsDisableIt()
    {
        ResetAdjust();
        // The Adjust settings property is swapped for a disabled AdjustInfo. The original value is
        // saved first and put back in finally, because SettingReader.Instance is shared.
        PropertyInfo adjust = typeof(SettingReader).GetProperty("Adjust");
        object enabled = adjust.GetValue(SettingReader.Instance);
        adjust.SetValue(SettingReader.Instance, new SettingReader.AdjustInfo(new Hashtable { { "enable", false } }));
        try
        {
            Run(ServerData(), true, host =>
            {
                // SendOpenEvent is called on purpose, to show that a disabled proxy ignores it and
                // never starts the SDK.
                AdjustProxy.Instance.SendOpenEvent();
                Assert.Null(Adjust.started);
                Assert.Empty(Adjust.trackedEvents);
            });
        }
        finally
        {
            adjust.SetValue(SettingReader.Instance, enabled);
        }
    }

    [Fact]
    public void OperationTraceSendsClickPageAndShopEventsWithTheirFields()
    {
        // The traced list lives on a singleton, so it is emptied first. Each entry is an action
        // name, one space, then a JSON object of fields.
        IxnelixBi.Instance.traced.Clear();
        OperationTrace.TraceClick("GetMoreButton_hud");
        OperationTrace.TraceOpenPage("IAPStoreDialog(Clone)", true, "hud");
        OperationTrace.TraceOpenPage("MailDlg(Clone)", false, null);
        OperationTrace.TraceClosePage("IAPStoreDialog(Clone)", false);
        OperationTrace.TraceBuyShopItem("IAPStoreDialog", "pkg_1", 2, 5, 4.99, true, 0.5, 3600, 1, 3);
        List<string> actions = IxnelixBi.Instance.traced.Select(t => t.Split(' ')[0]).ToList();
        // The text is cut at the first space so the rest parses as JSON even when field values
        // contain spaces.
        List<Hashtable> fields = IxnelixBi.Instance.traced.Select(t => (Hashtable)Utils.Json2Object(t.Substring(t.IndexOf(' ') + 1), true)).ToList();
        Assert.Equal(new[] { "click_area", "open_page", "close_page", "buy_shop_item" }, actions);
        Assert.Equal("GetMoreButton_hud", fields[0]["area_id"]);
        // The area from the last click is carried into the next page-open event as pre_click_area.
        Assert.Equal("GetMoreButton_hud", fields[1]["pre_click_area"]);
        // Boolean arguments are sent as 1 and 0, so true gives 1L and false gives 0L.
        Assert.Equal(1L, fields[1]["auto_open"]);
        Assert.Equal("hud", fields[1]["parameter"]);
        Assert.Equal(0L, fields[2]["auto_open"]);
        Assert.Equal("pkg_1", fields[3]["package_id"]);
        Assert.Equal(1L, fields[3]["is_subscriber"]);
        Assert.Equal(3L, fields[3]["max_count"]);
        // Every event, of every kind, carries Application.version as client_version.
        Assert.All(fields, f => Assert.Equal(Application.version, f["client_version"]));
    }

    static string SuspectData(int type)
    {
        string data = ServerData();
        // The suspect entry's type chooses the popup (1, 2 or other), qid names the picture and
        // csc is the country code. The "suspect_check" push in the same reply is what opens the
        // verification.
        Write(data, "replies/City_collectResource.json", "{\"ok\":1,\"data\":{\"suspect\":[{\"uid\":1001,\"type\":" + type + ",\"qid\":\"q7\",\"csc\":\"44\"}]},\"pushes\":[{\"action\":\"suspect_check\",\"payload\":{}}]}");
        // Only the answer check gets a success reply; the tests then expect the "Verification
        // passed." toast.
        Write(data, "replies/suspect_checkOfflineAnswer.json", "{\"ok\":1,\"payload\":{\"status\":1}}");
        Directory.CreateDirectory(Path.Combine(data, "verification"));
        // The picture is stored under verification/ and named after the qid, which is why the
        // popup reports texture=q7.
        File.WriteAllBytes(Path.Combine(data, "verification", "q7.jpg"), new byte[] { 0xFF, 0xD8, 0xFF, 0xD9 });
        return data;
    }

    static void PushSuspectCheck(Host host)
    {
        // Any request works, as long as its reply carries the suspect data and push. Three frames
        // let the reply be handled and the popup open.
        RequestManager.inst.SendRequest("City:collectResource", null);
        host.Frames(3);
    }

    [Fact]
    public void SuspectCheckOfTypeOneOpensThePicturePuzzleWhoseTileIsTheAnswer()
    {
        Run(SuspectData(1), true, host =>
        {
            PushSuspectCheck(host);
            Assert.Contains("_verificationTexture  texture=q7", host.Dump("ImageVerificationPopup(Clone)"));
            // The submit button stays disabled until a tile is picked.
            Assert.Contains("_buttonVerification  disabled", host.Dump("ImageVerificationPopup(Clone)"));
            Assert.Null(Host.Find("FullScreenWait(Clone)"));
            // Picking tile 4 makes the posted answer code 4, so the index of the chosen tile is
            // the answer.
            host.Run("click _allButtons[4]");
            host.Run("click _buttonVerification");
            host.Frames(2);
            Assert.Equal(4L, Posted(host, "suspect:checkOfflineAnswer").Single()["code"]);
            Assert.Null(Host.Find("ImageVerificationPopup(Clone)"));
            Assert.Contains("text=\"Verification passed.\"", host.Dump("toast"));
        });
    }

    [Fact]
    public void ThePicturePuzzleCanBeRefreshedAfterItsPictureOrTheRefreshFails()
    {
        string data = SuspectData(1);
        string picture = Path.Combine(data, "verification", "q7.jpg");
        // Moving the picture away makes the first load fail, so the test can check that refresh
        // stays usable after that failure.
        File.Move(picture, picture + ".later");
        Run(data, true, host =>
        {
            PushSuspectCheck(host);
            host.Wait(2f);
            Assert.DoesNotContain("_buttonRefresh  disabled", host.Dump("ImageVerificationPopup(Clone)"));
            Assert.Null(Host.Find("FullScreenWait(Clone)"));

            File.Move(picture + ".later", picture);
            // The picture is back, but the refresh request now gets a reply with ok 0. After
            // clicking, the popup still shows q7, the refresh button carries no "disabled" flag
            // and no full-screen wait remains.
            Write(data, "replies/suspect_refreshQuestion.json", "{\"ok\":0}");
            host.Run("click _buttonRefresh");
            host.Wait(1f);
            Assert.Contains("_verificationTexture  texture=q7\n  _buttonRefresh\n", host.Dump("ImageVerificationPopup(Clone)"));
            Assert.Null(Host.Find("FullScreenWait(Clone)"));
        });
    }

    [Fact]
    public void SuspectCheckOfTypeTwoOpensThePhonePopupThatChecksTheNumberAndCoolsDown()
    {
        Run(SuspectData(2), true, host =>
        {
            PushSuspectCheck(host);
            Assert.Null(Host.Find("ImageVerificationPopup(Clone)"));
            // The country code box is filled from csc "44" with a leading "+".
            Assert.Equal("+44", Host.Find("_inputCountryCode").GetComponent<UIInput>().value);
            // A number containing a letter is rejected on the client. Nothing is posted and only
            // the phone-number error label appears.
            host.Run("input _inputPhoneNumber 77009x");
            host.Run("click _buttonGetCode");
            host.Frames(2);
            Assert.Empty(Posted(host, "suspect:sentCertCode"));
            Assert.NotNull(Host.Find("_lablePhoneNumberError"));
            Assert.Null(Host.Find("_labelCodeError"));

            host.Run("input _inputPhoneNumber 7700900123");
            host.Run("click _buttonGetCode");
            host.Wait(1f);
            Hashtable sent = Posted(host, "suspect:sentCertCode").Single();
            Assert.Equal("7700900123", sent["tel"]);
            Assert.Equal("44", sent["csc"]);
            // The cooldown is traced here: one second after the click the label reads 59, and 59
            // seconds later the button is enabled again and its text is back to "Get code".
            Assert.Equal("_buttonGetCode  disabled\n  _labelGetCode  text=\"59\"\n", host.Dump("_buttonGetCode"));
            host.Wait(59f);
            Assert.Equal("_buttonGetCode\n  _labelGetCode  text=\"Get code\"\n", host.Dump("_buttonGetCode"));

            // Typing the code alone submits it, with no button click. Unlike the tile answer, the
            // code is posted as the string "2468".
            host.Run("input _inputVerificationCode 2468");
            host.Frames(2);
            Assert.Equal("2468", Posted(host, "suspect:checkOfflineAnswer").Single()["code"]);
            Assert.Null(Host.Find("PhoneVerificationPopup(Clone)"));
            Assert.Contains("text=\"Verification passed.\"", host.Dump("toast"));
        });
    }

    [Fact]
    public void VerificationOfAnUnknownTypeOpensNothing()
    {
        Run(SuspectData(3), true, host =>
        {
            PushSuspectCheck(host);
            // Type 3 matches neither popup, so the popup stack stays empty.
            Assert.Equal(0, UIManager.inst.popupStackCount);
        });
    }

    [Fact]
    public void ClipboardPopupCopiesReportsAnAvatarAndReportsATranslation()
    {
        Run(ServerData(), true, host =>
        {
            // Text plus uid, with no translation fields, gives no translation report button. Copy
            // puts the text on the system clipboard and closes the popup.
            UIManager.inst.OpenPopup("ClipboardPopup", new ClipboardPopup.Parameter { str = "hello", uid = 77 });
            Assert.Null(Host.Find("reportTranslateBtn"));
            host.Run("click copyBtn");
            Assert.Equal("hello", GUIUtility.systemCopyBuffer);
            Assert.Equal(0, UIManager.inst.popupStackCount);

            // Supplying the source and machine translation fields adds reportTranslateBtn. The
            // report is confirmed with yesButton.
            UIManager.inst.OpenPopup("ClipboardPopup", new ClipboardPopup.Parameter { sourceText = "hallo", machineTargetText = "hello", sourceLanguage = "de", targetLanguage = "en" });
            host.Run("click reportTranslateBtn");
            host.Run("click yesButton");
            Assert.Contains("text=\"Thank you for the correction.\"", host.Dump("toast"));

            // The popup is opened twice: once to show that closeBtn leaves the stack empty, and
            // again for the avatar report.
            UIManager.inst.OpenPopup("ClipboardPopup", new ClipboardPopup.Parameter { uid = 77 });
            host.Run("click closeBtn");
            Assert.Equal(0, UIManager.inst.popupStackCount);
            UIManager.inst.OpenPopup("ClipboardPopup", new ClipboardPopup.Parameter { uid = 77 });
            host.Run("click reportBtn");
            // The report goes out only after okayButton confirms it, and it posts the uid as
            // report_uid.
            host.Run("click okayButton");
            host.Frames(2);
            Assert.Equal(77L, Posted(host, "Player:reportIcon").Single()["report_uid"]);
            Assert.Contains("text=\"The avatar was reported.\"", host.Dump("toast"));
            Assert.Equal(0, UIManager.inst.popupStackCount);
        });
    }

    [Fact]
    public void DebugConsoleAddsEquipmentAndKeepsItsHistory()
    {
        // Nothing is booted and the data folder is empty. Posts are still recorded, which is all
        // this test reads.
        Run(Temp("data"), false, host =>
        {
            GameObject go = new GameObject("Debug");
            go.AddComponent<DebugMenu>();
            DebugConsole console = go.AddComponent<DebugConsole>();
            // "-spi 5001" is turned into a Debug:addEquipment post with the id as a string. "help"
            // posts nothing but still goes into the history.
            console.EnterCommand("-spi 5001");
            console.EnterCommand("help");
            host.Frames(2);
            Assert.Equal("5001", Posted(host, "Debug:addEquipment").Single()["equipment_id"]);
            // PreviousCommand walks the history from newest to oldest and returns an empty string
            // once it passes the oldest entry.
            Assert.Equal("help", console.PreviousCommand());
            Assert.Equal("-spi 5001", console.PreviousCommand());
            Assert.Equal(string.Empty, console.PreviousCommand());
        });
    }

    [Fact]
    public void LogPipelineStartedWithTheGameWritesItsLogLinesToAFile()
    {
        Run(ServerData(), true, host =>
        {
            Debug.LogWarning("pipeline check");
            // The pipeline writes a single file under persistentDataPath/log_pipeline. Single
            // fails if there are none or several.
            string file = Directory.GetFiles(Path.Combine(Application.persistentDataPath, "log_pipeline")).Single();
            // FileShare.ReadWrite lets the file be read while the pipeline may still hold it open
            // for writing.
            using (StreamReader reader = new StreamReader(new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                string log = reader.ReadToEnd();
                // The login line comes from boot, and the warning from the call above; both must
                // already be in the file.
                Assert.Contains("[Log][Login] Code 1", log);
                Assert.Contains("[Warning]pipeline check", log);
            }
        });
    }

    [Fact]
    public void ServerTimeDisplayerShowsTheServersTime()
    {
        Run(ServerData(), true, host =>
        {
            new GameObject("ServerTime").AddComponent<ServerTimeDisplayer>();
            host.Frames(1);
            // After one frame the component's GUI text is the server timestamp, matched exactly
            // against NetServerTime.
            Assert.Equal("ServerTime  gui=\"ServerTime : " + NetServerTime.inst.ServerTimestamp + "\"\n", host.Dump("ServerTime"));
        });
    }

    [Fact]
    public void PaymentDataCarriesThePlayersLevelAndVipAndAnAttributionGiftFollowsALoginWithoutOne()
    {
        ResetAdjust();
        string data = ServerData();
        // The fixture's "gift" key is renamed to "no_gift" and vip 3 is added, so login carries no
        // gift and the later attribution has to supply one.
        Write(data, "replies/init.json", File.ReadAllText(Path.Combine(data, "replies", "init.json")).Replace("\"gift\"", "\"vip\": 3, \"no_gift\""));
        Run(data, true, host =>
        {
            Dictionary<string, string> info = AccountManager.Instance.GetUserInfo();
            Assert.Equal("5", info["roleLevel"]);
            Assert.Equal("3", info["vip"]);
            // Calls the attribution delegate stored in the start config directly. Its clickLabel
            // becomes the gift label.
            Adjust.started.attributionChangedDelegate(new AdjustAttribution { clickLabel = "SPRING" });
            Assert.Equal("SPRING", AccountManager.Instance.Gift["label"]);
        });
    }
}
