/*
 * Drives the daily, seven-day, time-limited-goal and beginner-reinforcement screens end to end
 * against a booted Host. Play copies the server data into a fresh temp folder and pins the
 * seven-day reply to one activity at server time T. It lets a test edit the data, then boots and
 * waits five seconds before the test body runs. Bodies act through text commands to host.Run and
 * read screens back as indented text from host.Dump. LastParams reads what was posted and Row
 * injects table rows. Each test ends by asserting that EngineLoop recorded no exceptions, and Play
 * always closes dialogs and popups and shuts the host down.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using DB;
using Player;
using UI;
using UnityEngine;
using Xunit;

public class ActivityTests
{
    /// <summary>
    /// Server time in seconds shared by the whole class: Play writes it as the seven-day reply's
    /// "time", Row stamps rows with it, and several tests derive day boundaries and reply edits
    /// from it.
    /// </summary>
    const long T = 1765000000;

    /// <summary>
    /// A new GUID folder per call gives each Play its own data and persistent folders that never
    /// share a parent, so runs do not see each other's files.
    /// </summary>
    static string Temp(string name)
    {
        return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "activity-tests-" + Guid.NewGuid().ToString("N"), name)).FullName;
    }

    /// <summary>
    /// Order matters: the seven-day reply is written before prepare runs, so prepare can overwrite
    /// it, and every edit lands before StartServer reads the folder. The five-second wait lets the
    /// boot replies arrive; closing the top dialog and letting one frame pass then starts each test
    /// with no dialog left over from boot.
    /// </summary>
    static void Play(Action<string> prepare, Action<Host> run)
    {
        string data = Temp("data");
        TestData.CopyServerData(data);
        File.WriteAllText(Path.Combine(data, "replies", "ActivitySevenDay_getInfo.json"), "{\"ok\":1,\"time\":" + T + ",\"payload\":{\"activity_list\":[{\"activity_id\":1,\"group_id\":1,\"activity_days\":7,\"mission_end_day\":7,\"finish_day\":8}]}}");
        if (prepare != null)
        {
            prepare(data);
        }
        Host host = new Host(Temp("persistent"));
        host.StartServer(data);
        host.Boot();
        host.Wait(5f);
        try
        {
            UIManager.inst.CloseDlg();
            host.Frames(1);
            run(host);
            // Only reached when run returns normally; a failing assertion inside run skips this
            // check but still reaches the finally block.
            Assert.Empty(EngineLoop.Exceptions);
        }
        finally
        {
            // UIManager.inst outlives a single test, so its dialogs and popups are cleared before
            // Shutdown even when an assertion threw.
            UIManager.inst.CloseDlg();
            UIManager.inst.CloseAllPopup();
            host.Shutdown();
        }
    }

    /// <summary>
    /// Parses every posted body, keeps the last one whose "action" equals the given name and
    /// returns its "params", or null when that value is not a Hashtable; Last throws when nothing
    /// with that action was posted, which fails the test.
    /// </summary>
    static Hashtable LastParams(string action)
    {
        return Host.Server.Posts.Select(r => (Hashtable)Utils.Json2Object(r, true)).Last(r => (string)r["action"] == action)["params"] as Hashtable;
    }

    /// <summary>
    /// Applies the parsed rows under the given table key to DBManager at time T, so screens and
    /// payloads built afterwards see them.
    /// </summary>
    static void Row(string key, string json)
    {
        DBManager.inst.UpdateDatas(Utils.Hash(key, Utils.Json2Object(json, true)), T);
    }

    [Fact]
    public void DailyEntryOpensTheBarWithChestsTheResetCountdownAndTheSortedRows()
    {
        Play(null, host =>
        {
            host.Run("click mDailyActivyBtn");
            string screen = host.Dump("DailyActiviesPopup(Clone)");
            Assert.Contains("progressBar  value=0.3", screen);
            Assert.Contains("DailyActivyChest(Clone)\n      openBox", screen);
            // T mod 86400 is 20800, so the next multiple of 86400 is 65600 seconds away, which is
            // 18:13:20; after the boot wait the label still starts with "18:13:".
            Assert.Contains("remainTime  text=\"18:13:", screen);
            string[] order = { "Train troops", "Gather resources", "Upgrade buildings", "Arena battles" };
            // Sorting the titles by where they appear must leave them in this order; a missing
            // title gets IndexOf -1 and sorts to the front, which breaks the order unless it was
            // already first.
            Assert.Equal(order, order.OrderBy(t => screen.IndexOf(t)).ToArray());

            // The last row here is "Arena battles"; its handler is called directly, and two frames
            // let the unlock toast appear before it is dumped.
            Host.Find("grid").GetComponentsInChildren<DailyActivyItem>().Last().DisplayDailyActivy();
            host.Frames(2);
            Assert.Contains("Unlocks at Stronghold level 10.", host.Dump("toast"));
            host.Run("click progressBarContainer/DailyActivyChest(Clone)/button");
            Assert.Contains("title  text=\"Rewards at 20 points\"\n  grid\n    DailyActivyRewardItem(Clone)\n      itemIcon  texture=item_speedup_5m\n      background\n      count  text=\"X 2\"", host.Dump("DailyActivyRewardPopUp(Clone)"));
            host.Run("click DailyActivyRewardPopUp(Clone)/close");
            host.Run("click grid/DailyActivyItem(Clone)/button");
            Assert.Contains("description  text=\"Earn 5 points for every 10 done, up to 20 points a day.\"", host.Dump("DailyActivyDetailPopUp(Clone)"));
        });
    }

    [Fact]
    public void SevenDayEntryOpensTheDialogAndItsClaimsSendTheirFieldsAndUpdateTheBadges()
    {
        Play(data =>
        {
            string path = Path.Combine(data, "config", "activity_seven_day_quest_main.json");
            // Sets the fifth field of config row 102 from 0 to 1; the replace depends on that
            // exact text and silently changes nothing if the file differs.
            File.WriteAllText(path, File.ReadAllText(path).Replace("[\"102\", 11, 2, 1, 0,", "[\"102\", 11, 2, 1, 1,"));
        }, host =>
        {
            // With the edited config the HUD badge starts at 3; after the login, quest and chest
            // claims below it must read 1.
            Assert.Contains("m_NotifyValue  text=\"3\"", host.Dump("activitySevenDayHud"));
            host.Run("click activitySevenDayHud/m_RootNode");
            host.Run("click _todayClaimBtn");
            // Three seconds give the claim's reply time to come back before the posted params and
            // the screen are checked.
            host.Wait(3f);
            Hashtable login = LastParams("ActivitySevenDay:claimLoginReward");
            Assert.Equal(new long[] { 1001, 1 }, new[] { "uid", "activity_id" }.Select(k => Convert.ToInt64(login[k])));
            Assert.DoesNotContain("_notifyLoginGo", host.Dump("NewbieActivityDlg(Clone)"));

            host.Run("click buttons[1]");
            Assert.Contains("_newTag\n    _label  text=\"Day 2\"", host.Dump("_dayContainer"));
            host.Run("click _claimBtn");
            host.Wait(3f);
            Hashtable quest = LastParams("ActivitySevenDay:claimQuestReward");
            Assert.Equal(new long[] { 1001, 1, 101, 1 }, new[] { "uid", "activity_id", "quest_id", "day" }.Select(k => Convert.ToInt64(quest[k])));
            host.Run("click _chestParent/ChestSlot(Clone)/_boxClose");
            host.Run("click NewbieActivityChestPopup(Clone)/_claimBtn");
            host.Wait(3f);
            Assert.Equal(1L, Convert.ToInt64(LastParams("ActivitySevenDay:openChest")["index"]));

            // Index 2 is the third day entry; its handler is called directly, and the toast it
            // shows is read two frames later.
            Host.Find("_dayContainer").GetComponentsInChildren<ActivitySevenDayCategoryOfDay>()[2].OnCategoryClick();
            host.Frames(2);
            Assert.Contains("text=\"Opens in 22:", host.Dump("toast"));
            host.Wait(5f);
            host.Run("click _gotoBtn");
            host.Frames(2);
            Assert.True(UIManager.inst.IsDlgExist("IAP/IAPRecommendedPackageDialog"));
            host.Run("click BT_Close");
            Assert.Contains("m_NotifyValue  text=\"1\"", host.Dump("activitySevenDayHud"));
        });
    }

    [Fact]
    public void TimeLimitedGoalHudOpensTheDialogWhoseChestClaimGoesToTheServerAndWhichClosesAtTheEnd()
    {
        Play(data =>
        {
            string path = Path.Combine(data, "replies", "TimeLimitedGoal_getInfo.json");
            // Replaces the value T+3600 in the reply with T+20, so the 20-second wait below runs
            // past it and both the dialog and the HUD entry must close.
            File.WriteAllText(path, File.ReadAllText(path).Replace((T + 3600).ToString(), (T + 20).ToString()));
        }, host =>
        {
            host.Run("click timeLimitedGoalHUD/m_RootNode");
            string screen = host.Dump("TimeLimitedGoalDlg(Clone)");
            Assert.Contains("target  text=\"300\"\n      finished", screen);
            Assert.Contains("itemName  text=\"Troops trained (2)\"", screen);
            Assert.Contains("title  text=\"Defeat monsters\"\n      history", screen);
            // Clicking the finished chest posts the claim with reward_id 2; a second of waiting
            // lets the reply turn the tile to claimed.
            host.Run("click chestContainer/NormalChestItem(Clone)/finished");
            host.Wait(1f);
            Assert.Equal(2L, Convert.ToInt64(LastParams("TimeLimitedGoal:claim")["reward_id"]));
            Assert.Contains("target  text=\"300\"\n    claimed", host.Dump("chestContainer"));
            host.Run("click chestContainer/NormalChestItem(Clone)/locked");
            Assert.Contains("manifestTitle  text=\"Points chest\"\n      rewards\n        grid\n          iconTemplate(Clone)\n            texture  texture=item_chest_wood\n            labels[0]  text=\"1\"", host.Dump("chestContainer"));

            host.Wait(20f);
            Assert.Null(Host.Find("TimeLimitedGoalDlg(Clone)"));
            Assert.DoesNotContain("m_RootNode", host.Dump("timeLimitedGoalHUD"));
        });
    }

    [Fact]
    public void TimeLimitedGoalShowsTheHistoryInTheGroupOfItsType()
    {
        Play(data =>
        {
            string path = Path.Combine(data, "replies", "TimeLimitedGoal_getInfo.json");
            // Changes the type of the first previous-target entry from 1 to 2, so its history must
            // move from the "Defeat monsters" group to the "Train troops" group.
            File.WriteAllText(path, File.ReadAllText(path).Replace("\"pre_targets\": [{\"type\": 1", "\"pre_targets\": [{\"type\": 2"));
        }, host =>
        {
            host.Run("click timeLimitedGoalHUD/m_RootNode");
            // An exact match: both groups and the single history node, with nothing else under the
            // table.
            Assert.Equal("targetTable\n  TargetGroup(Clone)\n    title  text=\"Defeat monsters\"\n  TargetGroup(Clone)\n    title  text=\"Train troops\"\n    history\n", host.Dump("targetTable"));
        });
    }

    [Fact]
    public void ReinforcementHudCountsDownThenOffersTheHeroWhosePopupClaimIsSent()
    {
        Play(data =>
        {
            string path = Path.Combine(data, "config", "quest_group.json");
            // Changes the number after "quest_group_101_end" from 2 to 1; with it the HUD shows a
            // little over one minute left, where the unedited data gives the 110 to 120 seconds
            // the remain-time test checks.
            File.WriteAllText(path, File.ReadAllText(path).Replace("\"quest_group_101_end\",2,", "\"quest_group_101_end\",1,"));
        }, host =>
        {
            host.Wait(1f);
            Assert.Contains("remainTime  text=\"0h 1m 5", host.Dump("beginnerReinforceHud"));
            // 120 seconds runs past the shortened countdown, so the HUD must read AVAILABLE and
            // show its red point.
            host.Wait(120f);
            string hud = host.Dump("beginnerReinforceHud");
            Assert.Contains("remainTime  text=\"AVAILABLE\"", hud);
            Assert.Contains("redPoint", hud);
            host.Run("click beginnerReinforceHud/content");
            host.Run("click SecondDaysHeroPopup(Clone)/detail");
            Assert.Contains("heroName  text=\"Sir Roland\"", host.Dump("HeroBookDetailPopup(Clone)"));
            host.Run("click SecondDaysHeroPopup(Clone)/claim");
            host.Wait(2f);
            Assert.Contains(Host.Server.Posts, p => p.Contains("Quest:claimAidedHero"));
            Assert.DoesNotContain("content", host.Dump("beginnerReinforceHud"));

            // Marks quests 2102 and 2103 finished; claiming both through the group-quest screen
            // must start the next countdown at 0h 2m 0s.
            Row("quest", "[{\"quest_id\":2102,\"status\":\"finished\"},{\"quest_id\":2103,\"status\":\"finished\"}]");
            host.Run("click mGroupQuestBtn");
            host.Run("click claimButton");
            host.Run("click claimButton");
            host.Wait(1f);
            Assert.Contains("remainTime  text=\"0h 2m 0s\"", host.Dump("beginnerReinforceHud"));
        });
    }

    [Fact]
    public void DailyRowsPutLaterUpdatedOngoingFirstThenUnstartedByScoreThenFinishedThenLocked()
    {
        Play(null, host =>
        {
            // Activity 2 gets progress 5 updated ten seconds before T, which makes it the ongoing
            // row that must now come first.
            Row("daily_active", "[{\"activity_id\":2,\"progress\":5,\"update_time\":" + (T - 10) + "}]");
            host.Run("click mDailyActivyBtn");
            string screen = host.Dump("grid");
            // The row is removed right after the dump, before the order is asserted.
            DBManager.inst.RemoveDatas(Utils.Hash("daily_active", Utils.Json2Object("[{\"activity_id\":2}]", true)), T);
            string[] order = { "Gather resources", "Train troops", "Upgrade buildings", "Arena battles" };
            Assert.Equal(order, order.OrderBy(t => screen.IndexOf(t)).ToArray());
        });
    }

    [Fact]
    public void SevenDayIndexCountsWholeDaysFromTheStartAndBadgesCountWhatIsClaimable()
    {
        Play(null, host =>
        {
            ActivitySevenDayPayload payload = ActivitySevenDayPayload.Instance;
            long now = NetServerTime.inst.ServerTimestamp;
            // 86399 seconds is one short of a whole day, so the index is still 1; a start 500
            // seconds in the future also gives day 1, and a start six whole days back gives 7.
            Row("activity_seven_day", "[{\"activity_id\":1,\"start_time\":" + (now - 86399) + "}]");
            Assert.Equal(1, payload.GetDayIndex(1));
            Row("activity_seven_day", "[{\"activity_id\":1,\"start_time\":" + (now + 500) + "}]");
            Assert.Equal(1, payload.GetDayIndex(1));
            // This row also sets 100 points; the red-point and chest counts below are read with
            // the activity on its seventh day.
            Row("activity_seven_day", "[{\"activity_id\":1,\"start_time\":" + (now - 6 * 86400) + ",\"points\":100}]");
            Assert.Equal(7, payload.GetDayIndex(1));
            Assert.Equal(2, payload.GetLoginRedPoints(1));
            Assert.Equal(2, payload.GetTotalChestPoints(1, 1));
            Assert.Equal(1, payload.GetTotalRedPointsByDay(1, 1, 1));
            Assert.Equal(5, payload.GetTotalRedPoints(1));
        });
    }

    [Fact]
    public void SevenDayClaimChecksReadTheRowAndCountAsClaimedWithoutOne()
    {
        Play(null, host =>
        {
            ActivitySevenDayPayload payload = ActivitySevenDayPayload.Instance;
            Assert.True(payload.IsLoginRewardClaimed(1, 1));
            Assert.False(payload.IsLoginRewardClaimed(1, 2));
            Assert.False(payload.IsChestClaimed(1, 1));
            Assert.False(payload.IsFinalRewardClaimed(1));
            // Activity 2 has no row, and every claim check on it must answer true.
            Assert.True(payload.IsChestClaimed(2, 1));
            Assert.True(payload.IsLoginRewardClaimed(2, 1));
            Assert.True(payload.IsFinalRewardClaimed(2));
        });
    }

    [Fact]
    public void TimeLimitedScoreBarFillsEachReachedChestsShareAndPartOfTheNext()
    {
        Play(null, host =>
        {
            host.Run("click timeLimitedGoalHUD/m_RootNode");
            Assert.Contains("progressBar  value=0.625", host.Dump("TimeLimitedGoalDlg(Clone)"));
            UIManager.inst.CloseDlg();
            // The payload's MaxScore is changed and the dialog reopened so the bar is built again:
            // the same score now fills 0.125 of it instead of 0.625.
            TimeLimitedGoalPayload.Instance.MaxScore = 50;
            host.Run("click timeLimitedGoalHUD/m_RootNode");
            Assert.Contains("progressBar  value=0.125", host.Dump("TimeLimitedGoalDlg(Clone)"));
        });
    }

    [Fact]
    public void ReinforcementRemainTimeRunsToTheEndAndTheClaimNeedsAKnownHero()
    {
        Play(null, host =>
        {
            BeginnerAssistant assistant = BeginnerAssistant.Instance;
            // Boot already took five seconds, so about two minutes of countdown remain; 116 more
            // seconds reach the end, and only then may the claim be made.
            Assert.InRange(assistant.BeginnerReinforceRemainTime, 110, 120);
            Assert.True(assistant.CanShowBeginnerReinforce());
            Assert.False(assistant.CanClaimBeginnerReinforce());
            host.Wait(116f);
            Assert.True(assistant.CanClaimBeginnerReinforce());
            assistant.ClaimBeginnerReinforce();
            // Three frames let the claim go through before the entry must stop showing.
            host.Frames(3);
            Assert.False(assistant.CanShowBeginnerReinforce());
        });
    }

    [Fact]
    public void DailyResetBuildsTheScreenAgainWithoutDuplicates()
    {
        Play(null, host =>
        {
            // (T/86400 + 1)*86400 is the next multiple of 86400: 20429*86400 = 1765065600, minus 2
            // gives 1765065598, so the four-second wait crosses the daily reset.
            NetServerTime.inst.SetServerTime((T / 86400 + 1) * 86400 - 2);
            host.Run("click mDailyActivyBtn");
            host.Wait(4f);
            Assert.Contains(Host.Server.Posts, p => p.Contains("Activity:loadTimeLimitActivity"));
            GameObject dlg = Host.Find("DailyActiviesPopup(Clone)");
            // After the reset rebuild there must still be exactly 4 rows, 3 chests and 3 bar
            // labels, not a second set added to the first.
            Assert.Equal(new[] { 4, 3, 3 }, new[] { dlg.GetComponentsInChildren<DailyActivyItem>().Length, dlg.GetComponentsInChildren<DailyActivyChest>().Length, Host.Find("progressBarContainer").GetComponentsInChildren<UILabel>().Length });
        });
    }

    [Fact]
    public void SevenDayFinalRewardClaimShowsOnlyOnTheLastDay()
    {
        Play(null, host =>
        {
            // A start 2*86400 + 1000 seconds back puts the activity on its third day, where
            // neither the extra claim button nor the final reward shows; the next row moves the
            // start six days back, to the seventh day.
            Row("activity_seven_day", "[{\"activity_id\":1,\"start_time\":" + (T - 2 * 86400 - 1000) + "}]");
            host.Run("click activitySevenDayHud/m_RootNode");
            string login = host.Dump("_pageLogin");
            Assert.DoesNotContain("_extraClaimBtn", login);
            Assert.DoesNotContain("_finalReward", login);
            Row("activity_seven_day", "[{\"activity_id\":1,\"start_time\":" + (T - 6 * 86400 - 1000) + "}]");
            host.Run("click _pageLogin/_caseFinal/_extraClaimBtn");
            host.Wait(2f);
            Assert.Equal(1L, Convert.ToInt64(LastParams("ActivitySevenDay:claimLoginSpecialReward")["activity_id"]));
        });
    }

    [Fact]
    public void HudEntriesHideWholeWhenThereIsNothingToShow()
    {
        Play(data =>
        {
            // An empty activity list, with no "time", and an empty aided-hero payload leave
            // nothing to show, so each HUD must dump as its own name with nothing under it.
            File.WriteAllText(Path.Combine(data, "replies", "ActivitySevenDay_getInfo.json"), "{\"ok\":1,\"payload\":{\"activity_list\":[]}}");
            File.WriteAllText(Path.Combine(data, "replies", "Quest_getAidedHero.json"), "{\"ok\":1,\"payload\":{}}");
        }, host =>
        {
            Assert.Equal("activitySevenDayHud\n", host.Dump("activitySevenDayHud"));
            Assert.Equal("beginnerReinforceHud\n", host.Dump("beginnerReinforceHud"));
            Assert.DoesNotContain("redLabel", host.Dump("timeLimitedGoalHUD"));
        });
    }

    [Fact]
    public void HelpButtonsShowTheHelpTheirIdNamesAndCloseButtonsCloseTheirScreens()
    {
        Play(null, host =>
        {
            host.Run("click mDailyActivyBtn");
            host.Run("click DailyActiviesPopup(Clone)/helpButton");
            Assert.Contains("title  text=\"Daily Activity\"", host.Dump("HelpPopup(Clone)"));
            host.Run("click HelpPopup(Clone)/closeButton");
            host.Run("click DailyActiviesPopup(Clone)/closeButton");
            host.Run("click activitySevenDayHud/m_RootNode");
            host.Run("click NewbieActivityDlg(Clone)/helpButton");
            Assert.Contains("finished until day 7.\"", host.Dump("HelpPopup(Clone)"));
            host.Run("click HelpPopup(Clone)/closeButton");
            host.Run("click buttons[1]");
            host.Run("click _chestParent/ChestSlot(Clone)/_boxClose");
            Assert.DoesNotContain("_finalChest", host.Dump("NewbieActivityChestPopup(Clone)"));
            host.Run("click NewbieActivityChestPopup(Clone)/closeButton");
            host.Run("click NewbieActivityDlg(Clone)/closeButton");
            host.Run("click beginnerReinforceHud/content");
            // Run answers with text starting "clicked" when the click reached its target; after
            // every close, both UI stacks must be empty.
            Assert.StartsWith("clicked", host.Run("click SecondDaysHeroPopup(Clone)/closeButton"));
            Assert.Equal(new[] { 0, 0 }, new[] { UIManager.inst.dialogStackCount, UIManager.inst.popupStackCount });
        });
    }
}
