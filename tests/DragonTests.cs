/*
 * Exercises the dragon, dragon knight, egg and stronghold level-up features end to end. Each test
 * boots a Host against a copied server data folder, feeds it replies and pushes, and checks the
 * scene and the posts the game sent. Boot prepares the folder and starts the host. Run wraps the
 * checks so the host always shuts down and shared tables are reset, even when an assertion throws.
 * Apply injects a reply as if the server had sent it, Sent searches the recorded posts, and Logged
 * captures Unity log lines while an action runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using DB;
using Player;
using UI;
using UnityEngine;
using Xunit;

public class DragonTests
{
    /// <summary>
    /// Wraps inline hashtables into the ArrayList shape that UpdateDatas takes, so a test can build
    /// table rows in one expression.
    /// </summary>
    static ArrayList Rows(params Hashtable[] rows)
    {
        return new ArrayList(rows);
    }

    static string Temp(string name)
    {
        // Every call creates a new GUID-named root, so the data and persistent folders of one
        // test, and those of different runs, never share files.
        return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "dragon-tests-" + Guid.NewGuid().ToString("N"), name)).FullName;
    }

    // The README's server data; edit gets the "data" of the login reply, replies are added by action.
    static Host Boot(Action<JsonObject> edit, params string[] replies)
    {
        string data = Temp("data");
        TestData.CopyServerData(data);
        string init = Path.Combine(data, "replies", "init.json");
        // The whole login reply is parsed, but only its "data" object goes to edit, so an edit
        // such as removing "dragon" changes only what the login delivers.
        JsonObject reply = JsonNode.Parse(File.ReadAllText(init)).AsObject();
        edit(reply["data"].AsObject());
        File.WriteAllText(init, reply.ToJsonString());
        // replies is read in pairs: an action name, then its JSON body. For example,
        // ("city_collectTroop", body) writes replies/city_collectTroop.json. The array must hold
        // an even count.
        for (int i = 0; i < replies.Length; i += 2)
        {
            File.WriteAllText(Path.Combine(data, "replies", replies[i] + ".json"), replies[i + 1]);
        }
        // Reset also runs before the host is created, so rows left by an earlier test never mix
        // with this login's rows.
        Reset();
        Host host = new Host(Temp("persistent"));
        host.StartServer(data);
        host.Boot();
        // Five seconds lets the boot and the login reply finish before any check looks at the
        // scene.
        host.Wait(5f);
        return host;
    }

    static void Run(Host host, Action check)
    {
        try
        {
            check();
            // Exceptions the engine loop caught would otherwise go unnoticed; they are checked
            // only after check itself passed.
            Assert.Empty(EngineLoop.Exceptions);
        }
        finally
        {
            host.Shutdown();
            Reset();
        }
    }

    // Player tables and the message hub outlive a host: the rows these tests change go (the next login
    // brings its own), and so do the job pushes' listeners that earlier cities never removed.
    static void Reset()
    {
        DBManager.inst.DB_Dragon.Datas.Clear();
        DBManager.inst.DB_DragonKnight.Datas.Clear();
        JobManager.Instance.Datas.Clear();
        ((Dictionary<string, HubPort>)typeof(MessageHub).GetField("_ports", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(MessageHub.inst)).Remove("job_complete");
    }

    // What the game logged while act ran.
    static List<string> Logged(Action act)
    {
        List<string> logged = new List<string>();
        // Only the message text is kept; the stack trace and log type are discarded.
        Application.LogCallback log = (text, stack, type) => logged.Add(text);
        Application.logMessageReceived += log;
        try
        {
            act();
        }
        finally
        {
            // Unsubscribing in finally keeps a failing act from leaving the handler attached for
            // later tests.
            Application.logMessageReceived -= log;
        }
        return logged;
    }

    static void Apply(string json)
    {
        // The JSON is turned into the Hashtable form RequestManager.Apply works on, so the game
        // processes it exactly like a server reply.
        RequestManager.inst.Apply((Hashtable)Utils.Json2Object(json, true));
    }

    static JsonObject Lair(JsonObject data)
    {
        // First throws if city_map holds no dragon_lair building. It returns the live node, so
        // assigning to it edits the reply in place.
        return data["city_map"].AsArray().First(b => (string)b["type"] == "dragon_lair").AsObject();
    }

    static bool Sent(string action, string fields)
    {
        // Matching is by substring on the raw post. The action must appear as "action":"<action>",
        // and fields may appear anywhere in the same post. Chained Sent calls can each match a
        // different post with that action.
        return Host.Server.Posts.Any(p => p.Contains("\"action\":\"" + action + "\"") && p.Contains(fields));
    }
    [Fact]
    public void SkillQueriesAnswerFromThePlayersSkills()
    {
        // Group 1 has levels 1 to 3, with level 2 (id 12) marked can_learn 0; group 2 has one
        // level. The player has learned ids 11 and 12, both in group 1.
        ConfigManager.inst.DB_ConfigDragonSkillMain.BuildDB(new Hashtable
        {
            { "headers", new ArrayList { "group_id", "level", "can_learn" } },
            { "11", new ArrayList { 1, 1, 1 } },
            { "12", new ArrayList { 1, 2, 0 } },
            { "13", new ArrayList { 1, 3, 1 } },
            { "21", new ArrayList { 2, 1, 1 } }
        });
        DBManager.inst.DB_DragonSkill.UpdateDatas(Rows(new Hashtable { { "skill_id", 11L } }, new Hashtable { { "skill_id", 12L } }), 0);
        DragonController dc = new DragonController(new DragonAPI());
        // The expected results are: 1 without the flag and 2 with it; the learned top of group 1
        // is level 2, from id 12; group 2 has nothing learned, so null; group 1's total is 3.
        Assert.Equal(1, dc.GetTopLevelofGroup(1));
        Assert.Equal(2, dc.GetTopLevelofGroup(1, true));
        Assert.Equal(2, dc.GetLearnedTopLevelSkillOfGroup(1).level);
        Assert.Null(dc.GetLearnedTopLevelSkillOfGroup(2));
        Assert.Equal(3, dc.GetTotalLevelofGroup(1));
    }

    [Theory]
    [InlineData(0, 0)]
    [InlineData(1, 1)]
    [InlineData(60, 1)]
    [InlineData(61, 2)]
    public void SpeedUpCostsAGoldAStartedMinute(long leftTime, int gold)
    {
        // Traced from the data: 0 seconds left costs 0, 1 and 60 seconds cost 1, and 61 costs 2.
        // Each started minute costs one gold.
        Assert.Equal(gold, ItemBag.CalculateCost(leftTime, 0, 1));
    }

    [Fact]
    public void AtFullProgressTheLairOffersTheHatchWhichCollectsTheDragonPlaysTheHatchAndAsksForItsName()
    {
        // The login has no dragon and the lair points at training job 6001, so the egg is
        // hatching. The collectTroop reply then delivers dragon 1001 at level 1.
        Host host = Boot(data =>
        {
            data.Remove("dragon");
            Lair(data)["training_job_id"] = 6001;
            data["job"].AsArray().Add(JsonNode.Parse("{\"job_id\":6001,\"start_time\":1764990000,\"end_time\":1764999000}"));
        }, "city_collectTroop", "{\"ok\":1,\"payload\":{},\"data\":{\"dragon\":[{\"uid\":1001,\"level\":1}]}}");
        Run(host, () =>
        {
            Apply("{\"data\":{\"quest\":[{\"quest_id\":2102,\"status\":\"finished\"}]}}");
            // Once quest 2102 is finished, the lair holds exactly one collection button, and it
            // uses the finish-dragon sprite.
            Assert.Single(Host.Find("dragon_lair_12/collectionroot").transform.Cast<Transform>());
            Assert.Contains("sprite=btn_finish_dragon", host.Dump("dragon_lair_12/collectionroot"));
            // The egg is captured before the click because the hatch destroys it.
            GameObject egg = Host.Find("dragon_lair_12/eggroot").transform.GetChild(0).gameObject;
            List<string> logged = Logged(() =>
            {
                host.Run("click collectionroot/CollectionUI(Clone)/button");
                host.Wait(0.5f);
                // The collect request must carry the dragon's uid 1001, city 2001 and building
                // 3004.
                Assert.True(Sent("city:collectTroop", "\"uid\":1001") && Sent("city:collectTroop", "\"city_id\":2001") && Sent("city:collectTroop", "\"building_id\":3004"));
                Assert.Equal("step4", egg.GetComponent<Animator>().currentStateName);
                Assert.NotNull(Host.Find("dragon_lair_12/eggroot/fx_dragon_light_4(Clone)"));
                host.Wait(1f);
            });
            // Asking for the dragon's name loads Dragon/DragonNamePopup; this log line shows the
            // load was tried and found no asset.
            Assert.Contains("Resources.Load: no asset at Dragon/DragonNamePopup", logged);
            // Unity's overloaded == reports a destroyed object as null, while the C# reference
            // itself is still set, so Assert.Null would not pass here.
            Assert.True(egg == null);
            Assert.NotNull(Host.Find("dragonroot/CityDragonMotionPath(Clone)/dragon_1(Clone)"));
        });
    }

    [Fact]
    public void TheDragonShowsInTheLairAndHidesWhileItMarches()
    {
        Host host = Boot(data => { });
        Run(host, () =>
        {
            Assert.NotNull(Host.Find("CityDragonMotionPath(Clone)/dragon_1(Clone)"));
            Assert.Empty(Host.Find("dragon_lair_12/eggroot").transform.Cast<Transform>());
            // A nonzero march_id hides the lair dragon, and setting it back to 0 shows it again.
            // Two frames give the scene time to react.
            Apply("{\"data\":{\"dragon\":[{\"uid\":1001,\"march_id\":7}]}}");
            host.Frames(2);
            Assert.Null(Host.Find("CityDragonMotionPath(Clone)/dragon_1(Clone)"));
            Apply("{\"data\":{\"dragon\":[{\"uid\":1001,\"march_id\":0}]}}");
            host.Frames(2);
            Assert.NotNull(Host.Find("CityDragonMotionPath(Clone)/dragon_1(Clone)"));
        });
    }

    [Fact]
    public void TheDragonRequestsSendTheirFields()
    {
        Host host = Boot(data => { });
        Run(host, () =>
        {
            DragonController dragon = PlayerData.inst.dragonController;
            dragon.RenameDragon("Ember");
            dragon.ClaimDragonLevelup(3);
            dragon.UpgradeSkill(101);
            dragon.RetSkill(101);
            // The four requests are sent without waiting; half a second lets all of their posts
            // reach the server.
            host.Wait(0.5f);
            Assert.True(Sent("dragon:rename", "\"uid\":1001") && Sent("dragon:rename", "\"name\":\"Ember\""));
            Assert.True(Sent("dragon:updateNotifyLastLevel", "\"uid\":1001") && Sent("dragon:updateNotifyLastLevel", "\"level\":3"));
            Assert.True(Sent("dragon:upgradeSkill", "\"uid\":1001") && Sent("dragon:upgradeSkill", "\"skill_id\":101"));
            // Unlike the other three requests, resetSkill is checked by a params object holding
            // only id.
            Assert.True(Sent("dragon:resetSkill", "\"params\":{\"id\":101}"));
        });
    }

    [Fact]
    public void WithoutAKnightTheHallOffersTheSummonAndStartsTheAssistantGuide()
    {
        // Removing dragon_knight from the login leaves the player without a knight, so the hall
        // shows the summon button.
        Host host = Boot(data => data.Remove("dragon_knight"));
        Run(host, () =>
        {
            Assert.Contains("sprite=btn_dragon_knight_summon", host.Dump("mDragonKnight"));
            host.Run("click BuildingRoot/mDragonKnight");
            Assert.True(TinyAssistantProxy.Instance.IsRunning());
            // Resetting the guide must also remove its touch circle.
            TinyAssistantProxy.Instance.Reset();
            Assert.Null(Host.Find("CityTouchCircle(Clone)"));
        });
    }

    [Fact]
    public void TheHallCollectsFinishedForgingAndSpeedsUpForgingForTheGoldItemBagCounts()
    {
        // The gold speed-up reply moves job 5101's end time and pushes job_complete with
        // event_type 1. The finish-forging sprite must appear only after that push.
        Host host = Boot(data => { }, "City_speedUpByGold", "{\"ok\":1,\"data\":{\"job\":[{\"job_id\":5101,\"end_time\":1765000000}]},\"pushes\":[{\"action\":\"job_complete\",\"payload\":{\"event_type\":1}}]}");
        Run(host, () =>
        {
            Assert.DoesNotContain("btn_finish_forging", host.Dump("mDragonKnight"));
            host.Run("click BuildingRoot/mDragonKnight");
            host.Run("click actionSpeedup");
            // The popup's time label must equal job 5101's remaining time formatted by
            // Utils.FormatTime.
            Assert.Equal(Utils.FormatTime(JobManager.Instance.GetJob(5101).LeftTime()), Host.Find("SpeedUpPopup(Clone)/timeLabel").GetComponent<UILabel>().text);
            host.Run("click SpeedUpPopup(Clone)/BT_Close");
            host.Run("click BuildingRoot/mDragonKnight");
            host.Run("click id_gold_speedup");
            // The cost is computed from the same remaining time before confirming, so the posted
            // gold must equal what ItemBag prices.
            long gold = ItemBag.CalculateCost(JobManager.Instance.GetJob(5101).LeftTime(), 0, 5101);
            host.Run("click GoldConsumePopup(Clone)/confirmButton");
            host.Wait(0.5f);
            Assert.True(Sent("City:speedUpByGold", "\"job_id\":5101") && Sent("City:speedUpByGold", "\"gold\":" + gold));
            Assert.Contains("sprite=btn_finish_forging", host.Dump("mDragonKnight"));
        });
    }

    [Fact]
    public void TheCaveSendsAPlayerWithoutAKnightToTheHallAndFollowsTheKnightsStaminaAndRaid()
    {
        Host host = Boot(data => data.Remove("dragon_knight"));
        Run(host, () =>
        {
            host.Run("click BuildingRoot/DragonKnightCave");
            Assert.Contains("Summon a Dragon Knight first.", host.Dump("toast"));
            Assert.NotNull(Host.Find("mDragonKnight/Hint(Clone)"));
            // The dot lights at spirit 100 and clears when spirit drops to 99.
            GameObject dot = Host.Find("BuildingRoot/DragonKnightCave").GetComponent<BuildingControllerDragonKnightCave>().pupple;
            Assert.False(dot.activeSelf);
            Apply("{\"data\":{\"dragon_knight\":[{\"uid\":1001,\"level\":2,\"spirit\":100}]}}");
            Assert.True(dot.activeSelf);
            Apply("{\"data\":{\"dragon_knight\":[{\"uid\":1001,\"spirit\":99}]}}");
            Assert.False(dot.activeSelf);
            // A job with event_type 2 adds the mop-up timer bar under the cave, and removing the
            // job takes it away again. One frame is enough for each change.
            Apply("{\"data\":{\"job\":[{\"job_id\":7001,\"event_type\":2,\"start_time\":1765000000,\"end_time\":1893456000}]}}");
            host.Frames(1);
            Assert.NotNull(Host.Find("DragonKnightCave/DKMopupTimerBar(Clone)"));
            Apply("{\"remove\":{\"job\":[{\"job_id\":7001}]}}");
            host.Frames(1);
            Assert.Null(Host.Find("DragonKnightCave/DKMopupTimerBar(Clone)"));
        });
    }

    [Fact]
    public void AStrongholdUpgradePastLevelThreeOpensTheLevelUpDialogWhoseFunctionButtonLinks()
    {
        Host host = Boot(data => { });
        Run(host, () =>
        {
            // Each upgrade sets a job on building 3001, then clears it with a new level. Reaching
            // level 3 must produce two getIapPackage posts but no dialog; reaching level 9 opens
            // the dialog.
            Apply("{\"data\":{\"city_map\":[{\"building_id\":3001,\"job_id\":8001}]}}");
            Apply("{\"data\":{\"city_map\":[{\"building_id\":3001,\"job_id\":0,\"level\":3}]}}");
            host.Wait(0.5f);
            Assert.Equal(2, Host.Server.Posts.Count(p => p.Contains("Player:getIapPackage")));
            Assert.Null(Host.Find("StrongholdLevelUp(Clone)"));
            Apply("{\"data\":{\"city_map\":[{\"building_id\":3001,\"job_id\":8002}]}}");
            Apply("{\"data\":{\"city_map\":[{\"building_id\":3001,\"job_id\":0,\"level\":9}]}}");
            host.Wait(0.5f);
            string dlg = host.Dump("StrongholdLevelUp(Clone)");
            Assert.Contains("powerValue  text=\"Power +3000\"", dlg);
            Assert.Contains("expeditionValue  text=\"March size +1000\"", dlg);
            Assert.Contains("functionName  text=\"Research\"", dlg);
            host.Run("click functionButton");
            // After the function button is clicked, a hint appears on barracks_7 within four
            // seconds.
            host.Wait(4f);
            Assert.NotNull(Host.Find("barracks_7/Hint(Clone)"));
        });
    }

    [Fact]
    public void TheEggShowsTheStageOfTheQuestGroupsRank()
    {
        Host host = Boot(data => data.Remove("dragon"));
        Run(host, () =>
        {
            DragonEgg egg = Host.Find("dragon_lair_12/eggroot").GetComponentInChildren<DragonEgg>(true);
            // Single throws unless exactly one of the three egg parts is active, so each stage
            // check also enforces that the parts exclude one another.
            Func<string> stage = () => new[] { egg.brokenDragonEgg, egg.repaireDragonEgg, egg.completeDragonEgg }.Single(part => part.activeSelf).name;
            Assert.Equal("brokenDragonEgg", stage());
            Assert.False(egg.updateingObj.activeSelf);
            QuestGroupInfo group = ConfigManager.inst.DB_QuestGroup.GetData(101);
            // Rank is set directly on config row 101 before the quest push makes the egg re-read
            // it. Rank 3 keeps the egg broken, rank 4 repairs it, and finishing quests 2102 and
            // 2103 completes it.
            group.Rank = 3;
            Apply("{\"data\":{\"quest\":[{\"quest_id\":2102,\"status\":\"accepted\"}]}}");
            Assert.Equal("brokenDragonEgg", stage());
            group.Rank = 4;
            Apply("{\"data\":{\"quest\":[{\"quest_id\":2102,\"status\":\"accepted\"}]}}");
            Assert.Equal("repaireDragonEgg", stage());
            Apply("{\"data\":{\"quest\":[{\"quest_id\":2102,\"status\":\"finished\"},{\"quest_id\":2103,\"status\":\"finished\"}]}}");
            Assert.Equal("completeDragonEgg", stage());
        });
    }

    [Fact]
    public void TheLevelUpDialogShowsThePackCellInPlaceOfTheDescriptionAndItsTapOpensThePackage()
    {
        Host host = Boot(data => { });
        Run(host, () =>
        {
            Apply("{\"data\":{\"city_map\":[{\"building_id\":3001,\"job_id\":8002}]}}");
            Apply("{\"data\":{\"city_map\":[{\"building_id\":3001,\"job_id\":0,\"level\":9}]}}");
            host.Wait(0.5f);
            // At level 9 the dialog shows the pack cell, and the description node is absent from
            // the dump.
            Assert.DoesNotContain("centerDesc", host.Dump("StrongholdLevelUp(Clone)"));
            host.Run("click iapPackageButton");
            Assert.Null(Host.Find("StrongholdLevelUp(Clone)"));
            Assert.Contains("packageContent  text=\"5m Speedup x10\\nWooden Chest x2\"", host.Dump("IAPRecommendedPackageDialog(Clone)"));
        });
    }

    [Fact]
    public void TheEggsTimerLabelFollowsTheHatchJob()
    {
        Host host = Boot(data =>
        {
            data.Remove("dragon");
            Lair(data)["training_job_id"] = 6001;
            data["job"].AsArray().Add(JsonNode.Parse("{\"job_id\":6001,\"start_time\":1764999950,\"end_time\":1765000050}"));
        });
        Run(host, () =>
        {
            UILabel label = Host.Find("DraongEggBar").GetComponent<CityTimerbar>().label;
            long now = NetServerTime.inst.ServerTimestamp;
            // Job 6001 is replaced by a ten-second job that started one second ago. After one more
            // second, 2 of 10 seconds have passed (20%); two seconds later, 4 of 10 (40%).
            Apply("{\"data\":{\"job\":[{\"job_id\":6001,\"start_time\":" + (now - 1) + ",\"end_time\":" + (now + 9) + "}]}}");
            host.Wait(1f);
            Assert.Equal("20%", label.text);
            host.Wait(2f);
            Assert.Equal("40%", label.text);
        });
    }

    [Fact]
    public void TheCityDragonGrowsAsItsPathBringsItNearerTheCamera()
    {
        Host host = Boot(data => { });
        Run(host, () =>
        {
            Transform dragon = Host.Find("CityDragonMotionPath(Clone)/dragon_1(Clone)").transform;
            Assert.Equal(1f, dragon.localScale.x, 3);
            // Moving the path's parent to z -1600 must scale the dragon from 1 to 1.6 after one
            // frame. Both values are compared to three decimals.
            dragon.parent.position = new Vector3(0, 0, -1600);
            host.Frames(1);
            Assert.Equal(1.6f, dragon.localScale.y, 3);
        });
    }
}
