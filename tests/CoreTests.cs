/*
 * Tests the request and reply pipeline, message ports and config table parsing against a local
 * stub server. The server's replies and config files are JSON the test writes into its data
 * folder; the reply files here are named after the action, with an underscore for the colon.
 * WithServer gives each test fresh temp folders and always shuts the host down. Host.Frames
 * advances the engine so queued requests and downloads complete before the asserts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DB;
using Player;
using Xunit;

public class CoreTests
{
    /// <summary>
    /// internalId has no Config attribute and gets the row's numeric key; Note keeps its default
    /// when no "note" column exists; Benefits is filled by the named parse function.
    /// </summary>
    public class TestRow
    {
        public long internalId;
        [Config(Name = "id")] public string ID;
        [Config(Name = "level")] public int Level;
        [Config(Name = "rate")] public float Rate;
        [Config(Name = "open")] public bool Open;
        [Config(Name = "note")] public string Note = "kept";
        [Config(Name = "benefits", CustomParse = true, ParseFuncKey = "ParseBenfits")] public Dictionary<int, float> Benefits;
    }

    static string Folder(string name)
    {
        string dir = Path.Combine(Path.GetTempPath(), "core-tests-" + Guid.NewGuid().ToString("N"), name);
        Directory.CreateDirectory(dir);
        return dir;
    }

    static void Write(string dir, string path, string text)
    {
        string file = Path.Combine(dir, path);
        // The parent folder is created first so nested paths like replies/x.json can be written.
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        File.WriteAllText(file, text);
    }

    static void WithServer(Action<Host, string> run)
    {
        string data = Folder("data");
        Host host = new Host(Folder("persistent"));
        host.StartServer(data);
        try
        {
            run(host, data);
        }
        finally
        {
            host.Shutdown();
        }
    }

    [Fact]
    public void ReplyReachesTheCallbackAndUpdatesThePlayerTable()
    {
        WithServer((host, data) =>
        {
            Write(data, "replies/suspect_refreshQuestion.json",
                "{\"ok\":1,\"time\":1700000000,\"payload\":{\"status\":1},\"data\":{\"suspect\":[{\"uid\":77,\"type\":1,\"qid\":\"q-9\",\"csc\":\"+44\"}]}}");
            bool? success = null;
            object received = null;
            RequestManager.inst.SendRequest("suspect:refreshQuestion", null, (ok, payload) => { success = ok; received = payload; });
            host.Frames(2);
            Assert.True(success);
            // Numbers in the reply payload come back as long, hence 1L.
            Assert.Equal(1L, ((Hashtable)received)["status"]);
            // The reply's data section updates the player table, keyed here by uid 77.
            OfflineVerificationData record = DBManager.inst.DB_OfflineVerification.Get(77);
            Assert.Equal("q-9", record.qid);
            Assert.Equal(1, record.type);
            // Server time is set from the reply's time field, and the range allows one second of
            // drift.
            Assert.InRange(NetServerTime.inst.ServerTimestamp, 1700000000, 1700000001);
            host.Wait(3f);
            Assert.InRange(NetServerTime.inst.ServerTimestamp, 1700000003, 1700000004);
            // No reply file is written for this action, and the clock keeps the value it had
            // before.
            RequestManager.inst.SendRequest("Quest:unknown", null);
            host.Frames(2);
            Assert.InRange(NetServerTime.inst.ServerTimestamp, 1700000003, 1700000004);
        });
    }

    [Fact]
    public void PushesAndRepliesReachTheHandlersOfTheirPorts()
    {
        WithServer((host, data) =>
        {
            Write(data, "replies/City_collectResource.json",
                "{\"ok\":1,\"payload\":{\"wood\":5},\"pushes\":[{\"action\":\"suspect_check\",\"payload\":{\"uid\":8}}]}");
            List<string> seen = new List<string>();
            Action<object> onPush = payload => seen.Add("push uid " + ((Hashtable)payload)["uid"]);
            Action<object> onReply = payload => seen.Add("reply wood " + ((Hashtable)payload)["wood"]);
            MessageHub.inst.GetPortByAction("suspect_check").AddEvent(onPush);
            MessageHub.inst.GetPortByAction("City:collectResource").AddEvent(onReply);
            MessageHub.inst.GetPortByAction("City:collectResource").SendRequest(new Hashtable { { "city_id", 1 } }, (ok, payload) => seen.Add("callback " + ok));
            MessageHub.inst.GetPortByAction("Quest:unknown").SendRequest(null, (ok, payload) => seen.Add("plain " + ok));
            host.Frames(2);
            // The handlers are removed so later uses of the shared hub never add to this test's
            // list.
            MessageHub.inst.GetPortByAction("suspect_check").RemoveEvent(onPush);
            MessageHub.inst.GetPortByAction("City:collectResource").RemoveEvent(onReply);
            // The request callback runs before the port's reply handler, then the reply's pushes
            // follow, and a request with no reply file still reports success.
            Assert.Equal(new[] { "callback True", "reply wood 5", "push uid 8", "plain True" }, seen);
        });
    }

    [Fact]
    public void ConfigParseFillsRowsByColumnName()
    {
        Hashtable table = (Hashtable)Utils.Json2Object(
            "{\"headers\":[\"rate\",\"id\",\"open\",\"level\",\"benefits\"]," +
            "\"20\":[\"0.5\",\"b\",1,2,\"4,0.05;5,0.1;\"],\"3\":[1.5,\"a\",\"\",\"7\",\"\"],\"x\":[0,\"skip\",0,0,\"\"]}", true);
        Dictionary<string, TestRow> byId;
        Dictionary<long, TestRow> byInternalId;
        new ConfigParse().Parse<TestRow, string>(table, "ID", out byId, out byInternalId);
        // The rows come out in ascending key order, 3 then 20.
        Assert.Equal(new long[] { 3, 20 }, byInternalId.Keys.ToArray());
        TestRow a = byId["a"];
        Assert.Equal(3, a.internalId);
        // Cells parse from either strings or numbers, so "7" gives 7 and "" gives false for open.
        Assert.Equal(7, a.Level);
        Assert.Equal(1.5f, a.Rate);
        Assert.False(a.Open);
        Assert.Equal("kept", a.Note);
        // An empty benefits string yields an empty dictionary, not null.
        Assert.Empty(a.Benefits);
        TestRow b = byId["b"];
        Assert.True(b.Open);
        Assert.Equal(0.5f, b.Rate);
        // Benefits "4,0.05;5,0.1;" are id,value pairs split on semicolons, and the trailing
        // semicolon adds no entry.
        Assert.Equal(0.1f, b.Benefits[5]);
    }

    [Fact]
    public void ConfigTablesAreBuiltFromTheDownloadedFilesAndRebuiltAfterAnUpdate()
    {
        WithServer((host, data) =>
        {
            string headers = "\"headers\":[\"id\",\"type\",\"loc_key\",\"image\",\"negative\",\"priority\",\"short_key\",\"subproperty_1\",\"subproperty_2\"]";
            Write(data, "config/properties.json", "{" + headers +
                ",\"1001\":[\"attack_percent\",\"percent\",\"loc_attack\",\"icon\",0,5,\"atk\",1002,\"\"]" +
                ",\"1002\":[\"defense_value\",\"value\",\"loc_defense\",\"icon\",1,2,\"def\",\"\",\"\"]" +
                ",\"1003\":[\"broken\",\"percent\",\"\",\"\",0,0,\"brk\",\"\",\"\"]}");
            Write(data, "config/address.json", "{\"100000\":\"buildings\",\"200000\":\"itemlist\"}");
            Action download = () =>
            {
                // Each fetched file is written to its local path, two frames let the batch finish,
                // and BuildDB then rebuilds the tables from those files.
                LoaderBatch batch = LoaderManager.inst.PopBatch();
                batch.AddConfig("properties.json", NetApi.inst.BuildConfigUrl("properties.json"), null, false);
                batch.AddConfig("address.json", NetApi.inst.BuildConfigUrl("address.json"), null, false);
                batch.processEvent += info => File.WriteAllBytes(NetApi.inst.BuildLocalPath(info.Action), info.ResData);
                LoaderManager.inst.Add(batch, false, false);
                host.Frames(2);
                ConfigManager.inst.BuildDB();
            };
            download();
            // The same table object is checked after the second download, which shows that BuildDB
            // refills it in place.
            ConfigProperties properties = ConfigManager.inst.DB_Properties;
            Assert.Equal(1001, properties["attack_percent"].InternalID);
            Assert.Equal(PropertyDefinition.FormatType.Percent, properties[1001].Format);
            Assert.Equal(new List<int> { 1002 }, properties[1001].Subproperties);
            Assert.True(properties[1002].Negative);
            Assert.False(properties.Contains(1003));
            Assert.Equal("attack_percent", properties.GetIDByShortKey("atk"));
            Assert.True(ConfigManager.inst.DB_Address.IsBuilding(100123));
            Assert.True(ConfigManager.inst.DB_Address.IsItem(200001));

            // In the second version "atk" moves to 1004, 1001 takes "att" and 1002 is dropped.
            Write(data, "config/properties.json", "{" + headers +
                ",\"1001\":[\"attack_percent\",\"percent\",\"loc_attack\",\"icon\",0,5,\"att\",\"\",\"\"]" +
                ",\"1004\":[\"power_value\",\"value\",\"loc_power\",\"icon\",0,1,\"atk\",\"\",\"\"]}");
            download();
            Assert.Equal("power_value", properties.GetIDByShortKey("atk"));
            Assert.Equal("attack_percent", properties.GetIDByShortKey("att"));
            Assert.False(properties.Contains("defense_value"));
        });
    }
}
