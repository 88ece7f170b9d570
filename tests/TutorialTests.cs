/*
 * Plays the opening cinematic and the beginner tutorial against an init.json that each test edits.
 * Data copies the server data into a fresh folder and passes init.json through a string function,
 * and Run boots a host on a given persistent folder and checks that no engine exception was
 * logged. Running twice with the same data and persistent folders stands for a restart:
 * PlayerPrefs and tutorial record points saved in the first run are read back in the second. Some
 * tests edit shared tutorial step data in place and put it back in finally, because that data
 * outlives each host.
 */
using System;
using System.IO;
using System.Linq;
using Player;
using UnityEngine;
using Xunit;

public class TutorialTests
{
    static string Temp(string name)
    {
        // Every call gets a new GUID parent folder, so data and persistent folders never share a
        // parent.
        return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "tutorial-tests-" + Guid.NewGuid().ToString("N"), name)).FullName;
    }

    // A first start: no opening resolution (the intro plays) and no tutorial record.
    static string FirstStart(string init)
    {
        // Both Replace calls need init.json's exact text; a pattern that isn't found leaves the
        // file unchanged without any error.
        return init.Replace("\"opening\": 0,", "").Replace("\"testb_beginner\": \"finished\"", "");
    }

    // A player who has seen the intro and has not begun the beginner tutorial.
    static string NewCity(string init)
    {
        return init.Replace("\"testb_beginner\": \"finished\"", "");
    }

    static string Data(Func<string, string> edit)
    {
        string data = Temp("data");
        TestData.CopyServerData(data);
        string init = Path.Combine(data, "replies", "init.json");
        // Only init.json is rewritten; every other reply and config file stays as copied.
        File.WriteAllText(init, edit(File.ReadAllText(init)));
        return data;
    }

    static void Run(string data, string persistent, Action<Host> check)
    {
        Host host = new Host(persistent);
        try
        {
            host.StartServer(data);
            host.Boot();
            host.Wait(5);
            check(host);
            Assert.Empty(EngineLoop.Exceptions);
        }
        finally
        {
            host.Shutdown();
        }
    }

    static string Text(string path)
    {
        return Host.Find(path).GetComponent<UILabel>().text;
    }

    [Fact]
    public void RallySlotsShowTheSampleMembersWithTheirTroopsAndOneOpenSlot()
    {
        Run(Data(init => init), Temp("persistent"), host =>
        {
            // The prefab is renamed so that Dump can find it by a fixed name, and the two frames
            // let it fill its slots before the dump.
            UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefab/UI/Prelude/OpeningRallySlots")).name = "RallySlots";
            host.Frames(2);
            string shown = host.Dump("RallySlots");
            // Six index rows must appear: five joinItem rows with members and one emtpyItem row
            // left open.
            Assert.Equal(6, shown.Split('\n').Count(l => l.Trim().StartsWith("index ")));
            Assert.Contains("playerName  text=\"Gawain\"", shown);
            Assert.Contains("troopsCount  text=\"300000\"", shown);
            Assert.Contains("labels[0]  text=\"Paladin\"", shown);
            Assert.Contains("labels[2]  text=\"10\"", shown);
            Assert.Equal(5, shown.Split('\n').Count(l => l.Trim().StartsWith("joinItem")));
            Assert.Equal(1, shown.Split('\n').Count(l => l.Trim().StartsWith("emtpyItem")));
        });
    }

    [Fact]
    public void FirstStartPlaysTheOpeningOnceThenTheCity()
    {
        string data = Data(FirstStart);
        string persistent = Temp("persistent");
        // The first run goes through the opening: two taps on the opening button, three prelude
        // dialog taps, the result screen, and five seconds until the city appears.
        Run(data, persistent, host =>
        {
            Assert.Null(Host.Find("CityMap"));
            Assert.Equal("Our city is under attack, my lord. Tap to take command!", Text("PreludeDialogPopup(Clone)/left/content"));
            host.Run("click OpeningUI(Clone)/button");
            host.Run("click OpeningUI(Clone)/button");
            host.Wait(1.5f);
            Assert.Equal("Your walls will fall tonight!", Text("PreludeDialogPopup(Clone)/right/content"));
            host.Run("click PreludeDialogPopup(Clone)/button");
            Assert.Equal("Hold the line, the troops are coming!", Text("PreludeDialogPopup(Clone)/left/content"));
            host.Run("click PreludeDialogPopup(Clone)/button");
            host.Wait(1.5f);
            host.Run("click PreludeDialogPopup(Clone)/button");
            host.Wait(1.5f);
            Assert.NotNull(Host.Find("OpeningResult(Clone)"));
            host.Wait(5);
            Assert.Null(Host.Find("OpeningCinematicBaseboard(Clone)"));
            Assert.NotNull(Host.Find("CityMap"));
        });
        // Same data and persistent folders, so this boot sees what the first run stored and goes
        // straight to the city.
        Run(data, persistent, host =>
        {
            Assert.Null(Host.Find("OpeningCinematicBaseboard(Clone)"));
            Assert.NotNull(Host.Find("CityMap"));
        });
    }

    [Fact]
    public void SkipEndsTheOpeningAndMarksItSeen()
    {
        Run(Data(FirstStart), Temp("persistent"), host =>
        {
            // The ockey key must be absent before the skip, and the skip sets it at once, in the
            // same call that stops the manager.
            Assert.False(PlayerPrefs.HasKey(OpeningCinematicManager.ockey));
            host.Run("click OpeningSkip(Clone)");
            Assert.True(PlayerPrefs.HasKey(OpeningCinematicManager.ockey));
            Assert.False(OpeningCinematicManager.Instance.IsRunning);
            host.Wait(3);
            Assert.Null(Host.Find("OpeningCinematicBaseboard(Clone)"));
            Assert.Null(Host.Find("OpeningSkip(Clone)"));
            Assert.NotNull(Host.Find("CityMap"));
        });
    }

    [Fact]
    public void BeginnerTutorialRunsItsStepsAndResumesAfterARestart()
    {
        string data = Data(NewCity);
        string persistent = Temp("persistent");
        Run(data, persistent, host =>
        {
            bool worldMap = false;
            // The flag proves that the tutorial's trigger button invokes the HUD's world map
            // handler.
            UI.UIManager.inst.publicHUD.onWorldMapBtnPressed += () => worldMap = true;
            Assert.True(TutorialManager.Instance.IsRunning);
            Assert.Equal("Welcome to your city, my lord! Let me show you around.", Text("Tutorial(Clone)/npcGroup/text"));
            host.Run("click npcButton");
            host.Wait(2.5f);
            Assert.Null(Host.Find("Tutorial(Clone)/npcGroup"));
            Assert.NotNull(Host.Find("Tutorial(Clone)/clickGroup/arrow"));
            host.Run("click triggerButton");
            Assert.True(worldMap);
            Assert.Equal("Beyond the walls lies the kingdom. Well done, my lord!", Text("Tutorial(Clone)/npcGroup/text"));
            // The record point has reached step 3 before the restart; the second run resumes
            // there, at the same text.
            Assert.Equal("Tutorial_start.3", NewTutorial.Instance.GetRecordPoint("testb_beginner"));
        });
        Run(data, persistent, host =>
        {
            Assert.Equal("Beyond the walls lies the kingdom. Well done, my lord!", Text("Tutorial(Clone)/npcGroup/text"));
            host.Run("click npcButton");
            host.Wait(1.5f);
            Assert.Null(Host.Find("Tutorial(Clone)"));
            Assert.False(TutorialManager.Instance.IsRunning);
            // Closing the last dialog ends the tutorial and stores finished as its record.
            Assert.Equal("finished", NewTutorial.Instance.GetRecordPoint("testb_beginner"));
        });
    }

    [Fact]
    public void FirstCityBurnsTellsItsStoryAndSweepsTheCameraBeforeTheTutorial()
    {
        string data = Data(NewCity);
        string quests = Path.Combine(data, "config", "quest.json"), groups = Path.Combine(data, "config", "quest_group.json");
        // Every ",101," in quest.json becomes ",296,", and quest_group.json gets a 296 entry, so
        // the new city starts in that group.
        File.WriteAllText(quests, File.ReadAllText(quests).Replace(",101,", ",296,"));
        File.WriteAllText(groups, File.ReadAllText(groups).Replace("]}", "],\n\"296\":[\"296\",3001,5,3002,1,\"\",\"\",0,0,0,0,\"\",\"\",1,\"\"]}"));
        Run(data, Temp("persistent"), host =>
        {
            Assert.NotNull(Host.Find("fx_new_city_fire(Clone)"));
            Assert.Equal("The city burns. Rebuild it, my lord, and take back the kingdom.", Text("QuestStoryPopup(Clone)/story"));
            Assert.Null(Host.Find("Tutorial(Clone)"));
            host.Run("click closeButton");
            host.Wait(3.5f);
            // After the closing tap and 3.5 seconds, the city camera must be at exactly this local
            // position, and only then is the tutorial's welcome text shown.
            Assert.Equal(new Vector3(568838.8f, 1919268, -9999999), UI.UIManager.inst.cityCamera.transform.localPosition);
            Assert.Equal("Welcome to your city, my lord! Let me show you around.", Text("Tutorial(Clone)/npcGroup/text"));
        });
    }

    [Theory]
    [InlineData("", "Tutorial_start.1 Tutorial_start.2 Tutorial_start.3")]
    [InlineData("Tutorial_start.2", "Tutorial_start.2 Tutorial_start.3")]
    public void TutorialQueuesThePipelineFromItsRecordPoint(string record, string queued)
    {
        // Boots with an unedited init, where the beginner tutorial is finished, then starts it by
        // hand from the given record point: an empty record queues all three steps, and step 2
        // queues steps 2 and 3.
        Run(Data(init => init), Temp("persistent"), host =>
        {
            int started = 0;
            TutorialManager.Instance.onTutotialStart += () => started++;
            NewTutorial.Instance.InitTutorial("testb_beginner");
            NewTutorial.Instance.LoadTutorialData(record);
            Assert.Equal(queued, string.Join(" ", TutorialManager.Instance.DataQueue.Select(step => step.name)));
            // The start event must fire once for the load, and Terminate stops the queued tutorial
            // before Run checks for exceptions.
            Assert.Equal(1, started);
            TutorialManager.Instance.Terminate();
        });
    }

    // The beginner steps, with step 2 pointing at the given HUD part (null: at nothing, a step that gives up at once).
    static void PointStepTwoAt(string part, Action run)
    {
        // Edits the second step of the first sequence in the shared DataSource, so the old parent
        // is saved here and restored in finally.
        TutorialData step = NewTutorial.Instance.DataSource.seqData[0].tData[1];
        string parent = step.parent;
        // A null part points the step at a path that does not exist and sets stopWait, so the step
        // gives up at once.
        step.parent = part == null ? "nowhere" : "UIManager/uiRoot/ui2DCamera/PublicHUD(Clone)/" + part;
        step.stopWait = part == null;
        try
        {
            run();
        }
        finally
        {
            step.parent = parent;
            step.stopWait = false;
        }
    }

    [Fact]
    public void AStuckStepMarksThePipelineThatRunsFinished()
    {
        // With step 2 unable to run, the tutorial must stop and still record finished.
        Run(Data(NewCity), Temp("persistent"), host => PointStepTwoAt(null, () =>
        {
            host.Run("click npcButton");
            host.Wait(3f);
            Assert.False(TutorialManager.Instance.IsRunning);
            Assert.Equal("finished", NewTutorial.Instance.GetRecordPoint("testb_beginner"));
        }));
    }

    [Fact]
    public void AStepWithATriggerTypeMovesOnOnceItsWaitRunsOut()
    {
        Run(Data(NewCity), Temp("persistent"), host =>
        {
            TutorialData step = NewTutorial.Instance.DataSource.seqData[0].tData[0];
            // With triggerType 2, the arrow stays away for the first three seconds after the tap
            // and shows up within the next five, with the record at step 2; the value is set back
            // to 0 in finally.
            step.triggerType = 2;
            try
            {
                host.Run("click npcButton");
                host.Wait(3f);
                Assert.Null(Host.Find("Tutorial(Clone)/clickGroup/arrow"));
                host.Wait(5f);
                Assert.NotNull(Host.Find("Tutorial(Clone)/clickGroup/arrow"));
                Assert.Equal("Tutorial_start.2", NewTutorial.Instance.GetRecordPoint("testb_beginner"));
            }
            finally
            {
                step.triggerType = 0;
            }
        });
    }

    [Fact]
    public void APointerOnTheQuestTipClaimsTheQuest()
    {
        // Points step 2 at the quest tip, so tapping the trigger must post a
        // Quest:collectEmpireQuestReward request within three frames.
        Run(Data(NewCity), Temp("persistent"), host => PointStepTwoAt("questTip/hadQuest", () =>
        {
            host.Run("click npcButton");
            host.Wait(2.5f);
            host.Run("click triggerButton");
            host.Frames(3);
            Assert.Contains(Host.Server.Posts, p => p.Contains("Quest:collectEmpireQuestReward"));
        }));
    }

    [Fact]
    public void TheBurningCityGoesOutWhenAReplyEndsTheFirstChapter()
    {
        string data = Data(init => init);
        string quests = Path.Combine(data, "config", "quest.json"), groups = Path.Combine(data, "config", "quest_group.json");
        // Besides moving the city into group 296, this adds quest 2201 to quest.json.
        File.WriteAllText(quests, File.ReadAllText(quests).Replace(",101,", ",296,").Replace("]}", "],\n\"2201\":[\"quest_next\",3,1,\"\",\"train\",0,0,0,0,0,0,\"\",0,\"troops\",10,101,0,\"\",\"\"]}"));
        File.WriteAllText(groups, File.ReadAllText(groups).Replace("]}", "],\n\"296\":[\"296\",3001,5,3002,1,\"\",\"\",0,0,0,0,\"\",\"\",1,\"\"]}"));
        // The reward reply accepts quest 2201 and removes 2101 to 2103, and that must put out the
        // fire effect and bring in CityAnimation.
        File.WriteAllText(Path.Combine(data, "replies", "Quest_collectEmpireQuestReward.json"), "{\"ok\":1,\"data\":{\"quest\":[{\"quest_id\":2201,\"status\":\"accepted\"}]},\"remove\":{\"quest\":[{\"quest_id\":2101},{\"quest_id\":2102},{\"quest_id\":2103}]}}");
        Run(data, Temp("persistent"), host =>
        {
            Assert.NotNull(Host.Find("fx_new_city_fire(Clone)"));
            Assert.Null(Host.Find("CityAnimation(Clone)"));
            host.Run("click closeButton");
            host.Wait(3.5f);
            host.Run("click hadQuest");
            host.Frames(3);
            Assert.Null(Host.Find("fx_new_city_fire(Clone)"));
            Assert.NotNull(Host.Find("CityAnimation(Clone)"));
        });
    }
}
