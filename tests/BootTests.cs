/*
 * Boots the full client against a local server fed from a temporary copy of the test server data,
 * and checks where startup ends: city mode, an error dialog, or a retry that recovers. Each test
 * edits files under data (served config, bundles, version.json and canned replies) and passes a
 * persistent directory that acts as the client's local cache. Reusing one persistent directory
 * across two boots is how the caching tests model a second start. Run shuts the host down in
 * finally, which, together with the assembly's serial test setting, keeps one test's engine from
 * leaking into the next.
 */
using System;
using System.Collections;
using System.IO;
using DB;
using Player;
using UI;
using UnityEngine;
using Xunit;

public class BootTests
{
    /// <summary>
    /// A fresh GUID root on each call keeps every directory separate, even two taken in the same
    /// test.
    /// </summary>
    static string Temp(string name)
    {
        string dir = Path.Combine(Path.GetTempPath(), "boot-tests-" + Guid.NewGuid().ToString("N"), name);
        Directory.CreateDirectory(dir);
        return dir;
    }

    static string ServerData()
    {
        string data = Temp("data");
        TestData.CopyServerData(data);
        return data;
    }

    static void Write(string data, string path, string text)
    {
        File.WriteAllText(Path.Combine(data, path), text);
    }

    /// <summary>
    /// Returns after a fixed span of game time rather than waiting for a mode, so the slower
    /// retry-dialog paths pass a longer seconds.
    /// </summary>
    static Host Boot(string data, string persistent, float seconds = 5f)
    {
        Host host = new Host(persistent);
        host.StartServer(data);
        host.Boot();
        host.Wait(seconds);
        return host;
    }

    static void Run(Host host, Action check)
    {
        try
        {
            check();
        }
        finally
        {
            host.Shutdown();
        }
    }

    [Fact]
    public void BootEndsInCityModeWithThePlayersDataAndTables()
    {
        Host host = Boot(ServerData(), Temp("persistent"));
        Run(host, () =>
        {
            Assert.True(GameEngine.IsReady());
            Assert.Equal(GameEngine.GameMode.CityMode, GameEngine.Instance.CurrentGameMode);
            Assert.False(UIManager.inst.splashScreen.gameObject.activeSelf);
            Assert.Equal(1001, PlayerData.inst.uid);
            Assert.Equal(1001, PlayerData.inst.userData.uid);
            Assert.True(ConfigManager.inst.DB_Address.IsBuilding(100001));
            Assert.Equal("attack_percent", ConfigManager.inst.DB_Properties.GetIDByShortKey("atk"));
            Assert.Equal("Log in", I2.Loc.ScriptLocalization.Get("event_server_ready_login"));
            Assert.Empty(EngineLoop.Exceptions);
        });
    }

    [Fact]
    public void SecondStartDownloadsOnlyTheConfigFilesWhoseVersionChanged()
    {
        string data = ServerData();
        string persistent = Temp("persistent");
        Run(Boot(data, persistent), () => { });
        // Both files change but only address.json gets a new version. The second boot must
        // therefore fetch address.json and keep the cached properties.json; atk still resolving
        // proves the header-only file was never read.
        Write(data, "config/properties.json", "{\"headers\":[\"id\"]}");
        Write(data, "config/address.json", "{\"500000\":\"buildings\"}");
        Write(data, "version.json", File.ReadAllText(Path.Combine(data, "version.json")).Replace("\"address.json\": \"1\"", "\"address.json\": \"2\""));
        Run(Boot(data, persistent), () =>
        {
            Assert.Equal(GameEngine.GameMode.CityMode, GameEngine.Instance.CurrentGameMode);
            Assert.True(ConfigManager.inst.DB_Address.IsBuilding(500001));
            Assert.False(ConfigManager.inst.DB_Address.IsBuilding(100001));
            Assert.Equal("attack_percent", ConfigManager.inst.DB_Properties.GetIDByShortKey("atk"));
            // The client's local version list must now record the new address.json version.
            Hashtable local = (Hashtable)Utils.Json2Object(File.ReadAllText(Path.Combine(persistent, "ConfigVersionList.json")), true);
            Assert.Equal("2", local["address.json"]);
        });
    }

    [Fact]
    public void LoginReplyCodesShowMaintenanceBanAndSessionErrors()
    {
        string data = ServerData();
        // For code 2 the message carries the maintenance end time. One hour ahead should render as
        // 60 more minutes, with the loading bar stopped at 0.9.
        long end = Utils.ClientSideUnixUTCSeconds + 3600;
        Write(data, "replies/init.json", "{\"ok\":2,\"msg\":\"" + end + "\"}");
        Host maintenance = Boot(data, Temp("persistent"));
        Run(maintenance, () =>
        {
            string screen = maintenance.Dump();
            Assert.Contains("title  text=\"Maintenance\"", screen);
            Assert.Contains("60 more minutes", screen);
            Assert.Equal(0.9f, UIManager.inst.splashScreen.progressBar.value);
            Assert.NotEqual(GameEngine.GameMode.CityMode, GameEngine.Instance.CurrentGameMode);
        });

        // Code 5 opens the login error popup, filled from msg, reason and end_time.
        Write(data, "replies/init.json", "{\"ok\":5,\"msg\":\"Rogue\",\"reason\":1,\"end_time\":1893456000}");
        Host ban = Boot(data, Temp("persistent"));
        Run(ban, () =>
        {
            Assert.True(UIManager.inst.IsPopupExist("Account/LoginErrPopup"));
            string screen = ban.Dump();
            Assert.Contains("LabelUsername  text=\"Rogue\"", screen);
            Assert.Contains("LabelReason  text=\"Cheating\"", screen);
            Assert.Contains("LabelTime  text=\"2030-01-01 00:00\"", screen);
        });

        // Code 7 shows the data error dialog. Once the served reply is changed to ok 1, the centre
        // button retries login and boot reaches city mode with the new uid.
        Write(data, "replies/init.json", "{\"ok\":7,\"msg\":\"session expired\"}");
        Host host = Boot(data, Temp("persistent"));
        Run(host, () =>
        {
            Assert.Contains("title  text=\"Data error\"", host.Dump());
            Write(data, "replies/init.json", "{\"ok\":1,\"payload\":{\"uid\":5,\"opening\":0}}");
            host.Run("click centerButton");
            host.Wait(5f);
            Assert.Equal(GameEngine.GameMode.CityMode, GameEngine.Instance.CurrentGameMode);
            Assert.Equal(5, PlayerData.inst.uid);
        });
    }

    [Fact]
    public void AMissingConfigFileLeadsToTheRetryDialogAndRetrySucceedsOnceItIsThere()
    {
        string data = ServerData();
        // later.json is listed but not yet served, so config download fails and boot stays in
        // loading mode behind the retry dialog until the file exists.
        Write(data, "version.json", File.ReadAllText(Path.Combine(data, "version.json")).Replace("\"address.json\": \"1\"", "\"address.json\": \"1\", \"later.json\": \"1\""));
        Host host = Boot(data, Temp("persistent"), 10f);
        Run(host, () =>
        {
            Assert.Contains("content  text=\"Game data failed to load.\"", host.Dump());
            Assert.Equal(GameEngine.GameMode.LoadingMode, GameEngine.Instance.CurrentGameMode);
            Write(data, "config/later.json", "{\"ready\":1}");
            host.Run("click centerButton");
            host.Wait(3f);
            Assert.Equal(GameEngine.GameMode.CityMode, GameEngine.Instance.CurrentGameMode);
        });
    }

    [Fact]
    public void AConfigFileCutShortLeadsToTheRetryDialog()
    {
        string data = ServerData();
        // A truncated JSON file fails the same way as a missing one.
        Write(data, "config/address.json", "{\"100000\":");
        Host host = Boot(data, Temp("persistent"), 10f);
        Run(host, () => Assert.Contains("content  text=\"Game data failed to load.\"", host.Dump()));
    }

    [Fact]
    public void AnLzmaPackedConfigIsUnpackedAndRead()
    {
        string data = ServerData();
        byte[] text = System.Text.Encoding.UTF8.GetBytes("{\"700000\":\"buildings\"}");
        MemoryStream packed = new MemoryStream();
        byte[] properties;
        using (SharpCompress.Compressors.LZMA.LzmaStream lzma = SharpCompress.Compressors.LZMA.LzmaStream.Create(new SharpCompress.Compressors.LZMA.LzmaEncoderProperties(), false, packed))
        {
            lzma.Write(text, 0, text.Length);
            properties = lzma.Properties;
        }
        MemoryStream file = new MemoryStream();
        // The packed file is laid out as the 5 LZMA property bytes, then the unpacked length as 8
        // bytes from BitConverter, then the compressed stream.
        file.Write(properties, 0, 5);
        file.Write(BitConverter.GetBytes((long)text.Length), 0, 8);
        byte[] body = packed.ToArray();
        file.Write(body, 0, body.Length);
        File.WriteAllBytes(Path.Combine(data, "config", "address.json.zip"), file.ToArray());
        // Renaming the entry makes the client fetch address.json.zip. The packed file stays in the
        // persistent directory, while its unpacked text feeds DB_Address.
        Write(data, "version.json", File.ReadAllText(Path.Combine(data, "version.json")).Replace("\"address.json\"", "\"address.json.zip\""));
        string persistent = Temp("persistent");
        Run(Boot(data, persistent), () =>
        {
            Assert.Equal(GameEngine.GameMode.CityMode, GameEngine.Instance.CurrentGameMode);
            Assert.True(ConfigManager.inst.DB_Address.IsBuilding(700001));
            Assert.True(File.Exists(Path.Combine(persistent, "address.json.zip")));
        });
    }

    [Fact]
    public void ASuspectCheckPushInTheLoginReplyOpensTheVerificationAsEachCollectionDoes()
    {
        string data = ServerData();
        // Adds a suspect_check push and a suspect record for uid 1001 to the login reply, so the
        // verification popup must open on login.
        Write(data, "replies/init.json", File.ReadAllText(Path.Combine(data, "replies", "init.json")).Replace("\"data\": {", "\"pushes\": [{\"action\": \"suspect_check\", \"payload\": {}}], \"data\": {\"suspect\": [{\"uid\": 1001, \"type\": 2}],"));
        Host host = Boot(data, Temp("persistent"));
        Run(host, () =>
        {
            Assert.Equal(GameEngine.GameMode.CityMode, GameEngine.Instance.CurrentGameMode);
            Assert.True(UIManager.inst.IsPopupExist("PhoneVerificationPopup"));
            // Tapping a farm collection while the record is present must open verification again,
            // leaving two popups on the stack.
            host.Run("click farm_101");
            host.Run("fingerup");
            Assert.Equal(2, UIManager.inst.popupStackCount);
            // Clears the suspect record again with a remove payload.
            RequestManager.inst.Apply((Hashtable)Utils.Json2Object("{\"remove\":{\"suspect\":[{\"uid\":1001}]}}", true));
        });
    }

    [Fact]
    public void TheOtaStepIsReportedAndTheLoadingBarEndsFull()
    {
        // Collects every log line. The tests count the [BI] loading events whose d_c1 value is
        // "5".
        System.Collections.Generic.List<string> bi = new System.Collections.Generic.List<string>();
        Application.LogCallback log = (text, stack, type) => bi.Add(text);
        Application.logMessageReceived += log;
        string data = ServerData(), persistent = Temp("persistent");
        Run(Boot(data, persistent), () => { });
        Host host = Boot(data, persistent);
        // The listener is removed before Run so that only the two boots are counted, one fresh and
        // one from cache.
        Application.logMessageReceived -= log;
        Run(host, () =>
        {
            Assert.Equal(2, bi.FindAll(t => t.StartsWith("[BI] loading {\"d_c1\":{\"value\":\"5\"")).Count);
            Assert.Equal(1f, UIManager.inst.splashScreen.progressBar.value);
        });
    }

    [Fact]
    public void WithoutIncrementalBundlesTheOtaStepStillEnds()
    {
        System.Collections.Generic.List<string> bi = new System.Collections.Generic.List<string>();
        Application.LogCallback log = (text, stack, type) => bi.Add(text);
        string data = ServerData();
        // Dropping the only incremental bundle from version.json must still let that step be
        // reported once and boot reach city mode.
        Write(data, "version.json", File.ReadAllText(Path.Combine(data, "version.json")).Replace("\"ota+kingdom_1.assetbundle\": \"1\"", ""));
        Application.logMessageReceived += log;
        Host host = Boot(data, Temp("persistent"));
        Application.logMessageReceived -= log;
        Run(host, () =>
        {
            Assert.Single(bi, t => t.StartsWith("[BI] loading {\"d_c1\":{\"value\":\"5\""));
            Assert.Equal(GameEngine.GameMode.CityMode, GameEngine.Instance.CurrentGameMode);
        });
    }

    [Fact]
    public void ABundleThatFailsToDownloadLeadsToTheRetryDialogAndRetryFetchesIt()
    {
        string data = ServerData();
        string persistent = Temp("persistent");
        Run(Boot(data, persistent), () => { });
        Write(data, "version.json", File.ReadAllText(Path.Combine(data, "version.json")).Replace("\"ota+kingdom_1.assetbundle\": \"1\"", "\"ota+kingdom_1.assetbundle\": \"2\""));
        Host host = new Host(persistent);
        host.StartServer(data);
        host.Boot();
        // Steps frame by frame until bundle loading starts, then shuts the host down so the bundle
        // fetch fails and the retry dialog appears. Starting the server again and retrying must
        // then download the new bundle.
        while (HockeyAppCustomLogHeader.LoadingState != "LoadBundlesState")
        {
            host.Frames(1);
        }
        host.Shutdown();
        host.Wait(3f);
        Run(host, () =>
        {
            Assert.Contains("content  text=\"Resources failed to load.\"", host.Dump());
            host.StartServer(data);
            host.Run("click centerButton");
            host.Wait(3f);
            Assert.Equal(GameEngine.GameMode.CityMode, GameEngine.Instance.CurrentGameMode);
            Assert.True(File.Exists(Path.Combine(persistent, "bundles", "ota+kingdom_1.assetbundle")));
        });
    }

    [Fact]
    public void ABundleWhoseVersionChangedIsFetchedAgain()
    {
        string data = ServerData();
        string persistent = Temp("persistent");
        Run(Boot(data, persistent), () => { });
        // New content together with a bumped version must replace the cached bundle file.
        Write(data, "bundles/ota+kingdom_1.assetbundle", "v2");
        Write(data, "version.json", File.ReadAllText(Path.Combine(data, "version.json")).Replace("\"ota+kingdom_1.assetbundle\": \"1\"", "\"ota+kingdom_1.assetbundle\": \"2\""));
        Run(Boot(data, persistent), () => Assert.Equal("v2", File.ReadAllText(Path.Combine(persistent, "bundles", "ota+kingdom_1.assetbundle"))));
    }
}
