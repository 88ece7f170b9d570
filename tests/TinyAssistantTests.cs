/*
 * Exercises the tiny assistant guide inside a booted game host that runs against a private copy of
 * the server data. Play copies the data, lets the test's edit step rewrite reply files before the
 * server starts, then boots the host, waits five seconds, runs the checks and asserts that the
 * engine loop logged no exception. The checks click through the NPC dialog and the hint arrows,
 * and look for Hint clones on each target in turn. The proxy, several DB tables and the job
 * manager are shared singletons, so every Play resets them at the end, whatever the outcome.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using Player;
using Xunit;

public class TinyAssistantTests
{
    static void Play(Action<string> edit, Action<Host> run)
    {
        string data = Path.Combine(Path.GetTempPath(), "assistant-tests-" + Guid.NewGuid().ToString("N"), "data");
        TestData.CopyServerData(data);
        // The edit runs after the copy and before StartServer, so its changes are in place when
        // the server is started on this folder.
        edit(data);
        Host host = new Host(Path.Combine(Path.GetDirectoryName(data), "persistent"));
        try
        {
            host.StartServer(data);
            host.Boot();
            host.Wait(5);
            run(host);
            Assert.Empty(UnityEngine.EngineLoop.Exceptions);
        }
        finally
        {
            // These singletons outlive the host, so they are cleared in finally; otherwise a
            // failed test would leave a running guide or stale rows for the next test.
            TinyAssistantProxy.Instance.Reset();
            DB.DBManager.inst.DB_CityMap.Datas.Clear();
            DB.DBManager.inst.DB_March.Datas.Clear();
            DB.DBManager.inst.DB_WatchTower.Datas.Clear();
            JobManager.Instance.Datas.Clear();
            host.Shutdown();
        }
    }

    // A player without a dragon knight: a tap on the knights hall starts the summon guide.
    static void WithoutKnight(string data)
    {
        // Removes dragon_knight from the init reply's data table and writes the JSON back, so the
        // booted player has no knight.
        string init = Path.Combine(data, "replies", "init.json");
        System.Collections.Hashtable reply = (System.Collections.Hashtable)Utils.Json2Object(File.ReadAllText(init), true);
        ((System.Collections.Hashtable)reply["data"]).Remove("dragon_knight");
        File.WriteAllText(init, Utils.Object2Json(reply));
        // The shared knight table can still hold rows from an earlier boot, so it is emptied here
        // as well.
        DB.DBManager.inst.DB_DragonKnight.Datas.Clear();
    }

    [Fact]
    public void KnightHallGuidePointsAtEachTargetAndEndsOnItsLastClick()
    {
        // Traces the whole guide: the first tap opens the dialog, the arrow puts a hint on the
        // hall, and tapping the hall closes the popup and moves the hint to dk_detail. Tapping
        // dk_detail ends the guide, and no Hint clone is left anywhere.
        Play(WithoutKnight, host =>
        {
            host.Run("click mDragonKnight");
            Assert.Equal("Your knights hall is ready, my lord. Summon your dragon knight there!", Host.Find("NpcDialogPopup(Clone)/left/content").GetComponent<UILabel>().text);
            host.Run("click arrow");
            host.Wait(1);
            Assert.NotNull(Host.Find("mDragonKnight/Hint(Clone)"));
            host.Run("click mDragonKnight");
            host.Wait(1.5f);
            Assert.Null(Host.Find("NpcDialogPopup(Clone)"));
            Assert.NotNull(Host.Find("dk_detail/Hint(Clone)"));
            Assert.True(TinyAssistantProxy.Instance.IsRunning());
            host.Run("click dk_detail");
            Assert.False(TinyAssistantProxy.Instance.IsRunning());
            Assert.Null(Host.Find("Hint(Clone)"));
        });
    }

    [Fact]
    public void AssistantQueuesOnlyTypesWithATaskAndResetEmptiesTheQueue()
    {
        // Runs without a host and talks to the singleton directly; the Reset at the end matters
        // because no Play is there to clear the queue.
        TinyAssistantProxy proxy = TinyAssistantProxy.Instance;
        // Adding None, and then a UI_POPUP_ELEMENTS step on its own, leaves the proxy idle; only
        // the NPC_DIALOG step makes IsRunning true.
        proxy.AddTask(TinyAssistantProxy.AssistantType.None);
        proxy.AddTask(TinyAssistantProxy.AssistantType.UI_POPUP_ELEMENTS, "SpeedUpPopup", "Use_Btn_Green_Large_1000");
        Assert.False(proxy.IsRunning());
        proxy.AddTask(TinyAssistantProxy.AssistantType.NPC_DIALOG, "dragon_knight_tutorial_1");
        Assert.True(proxy.IsRunning());
        proxy.Reset();
        Assert.False(proxy.IsRunning());
    }

    static void Reply(string data, string action, string json)
    {
        // A reply is a file named after the action plus .json under replies, so writing one
        // replaces what the server sends for that action.
        File.WriteAllText(Path.Combine(data, "replies", action + ".json"), json);
    }

    static string Label(string path)
    {
        return Host.Find(path).GetComponent<UILabel>().text;
    }

    [Fact]
    public void AnUpgradeThatStartsAJobGuidesThroughTheBuildingsSpeedUpButtonToTheSpeedUpRequest()
    {
        Play(data =>
        {
            // Collecting resources now answers with building 3007 holding job 8101, and the guide
            // later points at barracks_7 for that job.
            Reply(data, "City_collectResource", "{\"ok\":1,\"data\":{\"city_map\":[{\"building_id\":3007,\"job_id\":8101}],\"job\":[{\"job_id\":8101,\"start_time\":1764990000,\"end_time\":1765003600}]}}");
            // The speed-up reply moves the job's end_time 2400 seconds earlier, from 1765003600 to
            // 1765001200.
            Reply(data, "City_speedUpByGold", "{\"ok\":1,\"data\":{\"job\":[{\"job_id\":8101,\"end_time\":1765001200}]}}");
        }, host =>
        {
            // Closes whatever popup is open after boot, so that the farm tap below reaches the
            // city.
            host.Run("click closeButton");
            host.Run("click farm_101");
            // The tap only completes on fingerup, and that is when the collect request and its
            // reply come through.
            host.Run("fingerup");
            host.Wait(1);
            Assert.Equal("This will take a while, my lord. Speed it up!", Label("NpcDialogPopup(Clone)/left/content"));
            host.Run("click arrow");
            host.Wait(2);
            Assert.NotNull(Host.Find("barracks_7/Hint(Clone)"));
            host.Run("click barracks_7");
            host.Wait(1.5f);
            Assert.NotNull(Host.Find("actionSpeedup/Hint(Clone)"));
            host.Run("click actionSpeedup");
            host.Wait(1.5f);
            // About an hour is left before the speed-up; after it the label drops by 40 minutes,
            // from 0:59 to 0:19, which are the 2400 seconds between the two end times.
            Assert.StartsWith("0:59:", Label("SpeedUpPopup(Clone)/timeLabel"));
            Assert.NotNull(Host.Find("Use_Btn_Green_Large_1000/Hint(Clone)"));
            host.Run("click Use_Btn_Green_Large_1000");
            host.Wait(1);
            // The posted request must name the job and spend 60 gold.
            Assert.Contains(Host.Server.Posts, p => p.Contains("\"City:speedUpByGold\"") && p.Contains("\"job_id\":8101") && p.Contains("\"gold\":60"));
            Assert.StartsWith("0:19:", Label("SpeedUpPopup(Clone)/timeLabel"));
            Assert.False(TinyAssistantProxy.Instance.IsRunning());
        });
    }

    [Fact]
    public void AGuideStartedOverARunningOneLeavesNoStepOfTheOldOneRunning()
    {
        Play(data =>
        {
            WithoutKnight(data);
            Reply(data, "City_collectResource", "{\"ok\":1,\"data\":{\"city_map\":[{\"building_id\":3007,\"job_id\":8101}],\"job\":[{\"job_id\":8101,\"start_time\":1764990000,\"end_time\":1765003600}]}}");
        }, host =>
        {
            // The farm tap starts the collect, and the knight hall tap starts its guide before
            // fingerup brings back the job reply, so the speed-up guide starts while the knight
            // guide is running.
            host.Run("click farm_101");
            host.Run("click mDragonKnight");
            host.Run("fingerup");
            host.Wait(2);
            // Only the new guide's text may be on screen, and no knight hint may be left over.
            Assert.Contains("Speed it up!", host.Dump("ui2DCamera"));
            Assert.Null(Host.Find("mDragonKnight/Hint(Clone)"));
        });
    }

    [Fact]
    public void ANewBuildingsJobStartsTheGuideOnThatBuilding()
    {
        // The reply brings a level-0 farm in slot 103 together with job 8401, and the guide's hint
        // must land on farm_103 instead of an existing building.
        Play(data => Reply(data, "City_collectResource", "{\"ok\":1,\"data\":{\"city_map\":[{\"building_id\":3010,\"city_id\":2001,\"type\":\"farm\",\"slot_id\":103,\"level\":0,\"job_id\":8401}],\"job\":[{\"job_id\":8401,\"start_time\":1764990000,\"end_time\":1765007200}]}}"), host =>
        {
            Assert.False(TinyAssistantProxy.Instance.IsRunning());
            host.Run("click farm_101");
            host.Run("fingerup");
            host.Wait(1);
            host.Run("click arrow");
            host.Wait(2);
            Assert.NotNull(Host.Find("farm_103/Hint(Clone)"));
        });
    }

    [Fact]
    public void ASecondFakeMarchJobStagesNoSecondMarch()
    {
        Play(data =>
        {
            string init = Path.Combine(data, "replies", "init.json");
            // Puts job 9001 of event_type 3 first in the init job list; this relies on init.json
            // spelling the key exactly as "job": [, and if it doesn't the Replace leaves the file
            // as it was.
            File.WriteAllText(init, File.ReadAllText(init).Replace("\"job\": [", "\"job\": [{\"job_id\":9001,\"event_type\":3,\"start_time\":1765000000,\"end_time\":1765003600},"));
            // The collect reply then adds a second event_type 3 job, 9002.
            Reply(data, "City_collectResource", "{\"ok\":1,\"data\":{\"job\":[{\"job_id\":9002,\"event_type\":3,\"start_time\":1765000010,\"end_time\":1765003600}]}}");
        }, host =>
        {
            // Counts the staged monster_attack marches: boot stages one for job 9001, and the
            // count must still be 1 after job 9002 arrives.
            Func<int> staged = () => DB.DBManager.inst.DB_March.Datas.Values.Count(m => m.type == DB.MarchData.MarchType.monster_attack);
            Assert.Equal(1, staged());
            host.Run("click farm_101");
            host.Run("fingerup");
            host.Wait(1);
            Assert.Equal(1, staged());
        });
    }

    [Fact]
    public void AJobThatIsAlreadyOverGetsNoGuideWhenTheReplyListsItsBuildingFirst()
    {
        Play(data => { }, host =>
        {
            // Builds the reply by hand and applies it through RequestManager, so the key order
            // inside data can be controlled; the job ends at 1764999000.
            ArrayList rows = (ArrayList)Utils.Json2Object("[{\"building_id\":3007,\"job_id\":8101}]", true);
            ArrayList jobs = (ArrayList)Utils.Json2Object("[{\"job_id\":8101,\"start_time\":1764990000,\"end_time\":1764999000}]", true);
            // Hashtable enumeration order depends on its bucket layout, which changes with the
            // initial capacity, so capacities 1 to 64 are tried until one lists city_map before
            // job. If none does, First throws InvalidOperationException and the test fails.
            Hashtable tables = Enumerable.Range(1, 64).Select(n => new Hashtable(n) { { "job", jobs }, { "city_map", rows } }).First(t => (string)t.Keys.Cast<object>().First() == "city_map");
            RequestManager.inst.Apply(new Hashtable { { "data", tables } });
            host.Wait(1);
            Assert.False(TinyAssistantProxy.Instance.IsRunning());
            Assert.Null(Host.Find("NpcDialogPopup(Clone)"));
        });
    }
}
