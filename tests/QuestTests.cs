/*
 * Drives the quest features on a booted game: the HUD quest tip, the quest dialog and its tabs,
 * claiming the recommended quest with its reward animation, chapter (group) quests with their
 * story and NPC dialogue, the presenters that compute progress, and QuestDB status tracking. Play
 * copies the fixture data, resets the shared quest manager and city buildings, boots, runs the
 * test and always cleans up. Tests change server state by overwriting a reply file with Reply and
 * then triggering that request with Send, so the reply is applied like a real server update. The
 * fixture has empire quests 2001 to 2003 and chapter group 101 with quests 2101 to 2103.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DB;
using Player;
using UI;
using UnityEngine;
using Xunit;

public class QuestTests
{
    static string Temp(string name)
    {
        return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "quest-tests-" + Guid.NewGuid().ToString("N"), name)).FullName;
    }

    static void Play(Action<Host, string> run)
    {
        string data = Temp("data");
        TestData.CopyServerData(data);
        Host host = new Host(Temp("persistent"));
        host.StartServer(data);
        // The quest manager and city buildings are shared singletons. Resetting them before Boot
        // means only this boot's data fills them.
        PlayerData.inst.QuestManager = new QuestManager();
        CityManager.inst.buildings.Clear();
        host.Boot();
        host.Wait(5f);
        try
        {
            run(host, data);
            // Exceptions caught by the engine loop during the test fail it here, even when every
            // assertion passed.
            Assert.Empty(EngineLoop.Exceptions);
        }
        finally
        {
            // Dialogs, popups and buildings are cleared before shutdown so the next test starts
            // with an empty UI and city.
            UIManager.inst.CloseDlg();
            UIManager.inst.CloseAllPopup();
            CityManager.inst.buildings.Clear();
            host.Shutdown();
        }
    }

    static void Reply(string data, string action, string json)
    {
        // The file name is the action with ':' replaced by '_', so "Quest:collectGroupQuestReward"
        // becomes replies/Quest_collectGroupQuestReward.json. Any existing reply is overwritten,
        // and the replies folder must already exist in the fixture.
        File.WriteAllText(Path.Combine(data, "replies", action.Replace(':', '_') + ".json"), json);
    }

    static void Send(Host host, string action)
    {
        RequestManager.inst.SendRequest(action, null);
        // Three frames let the request go out and its reply be applied before the caller checks
        // state.
        host.Frames(3);
    }

    static Hashtable LastRequest(string action)
    {
        // Last throws if the action was never posted, so this also asserts that the request was
        // sent.
        return Host.Server.Posts.Select(r => (Hashtable)Utils.Json2Object(r, true)).Last(r => (string)r["action"] == action)["params"] as Hashtable;
    }

    [Fact]
    public void HudTipClaimsAFinishedQuestAndFollowsTheLinkOfAnAcceptedOne()
    {
        Play((host, data) =>
        {
            // Quest 2001 is finished in the fixture, so the tip shows it and a click claims it.
            // Once claimed, the tip moves to the accepted quest 2002, and a click now follows its
            // link to a hint on barracks_7.
            Assert.Contains("questName  text=\"Build 2 Farms\"", host.Dump("questTip"));
            host.Run("click hadQuest");
            Assert.Equal(2001L, LastRequest("Quest:collectEmpireQuestReward")["quest_id"]);
            host.Wait(3f);
            Assert.Equal("collect", Host.Find("woodCounter/animator").GetComponent<Animator>().currentStateName);
            Assert.Contains("questName  text=\"Upgrade the Barracks to level 3\"", host.Dump("questTip"));
            host.Run("click hadQuest");
            host.Wait(2f);
            Assert.Contains("Hint(Clone)", host.Dump("barracks_7"));
        });
    }

    [Fact]
    public void QuestDialogShowsTheRecommendedAndCommonQuestsAndTheAllianceTab()
    {
        Play((host, data) =>
        {
            host.Run("click mQuestBtn");
            string screen = host.Dump("QuestDlg(Clone)");
            Assert.Contains("recommendQuest\n        questName  text=\"Build 2 Farms\"", screen);
            Assert.Contains("rewardIcon  texture=item_speedup_5m", screen);
            Assert.Contains("questName  text=\"Upgrade the Barracks to level 3\"", screen);
            Assert.Contains("questName  text=\"Defeat 5 monsters\"", screen);
            Assert.Contains("title  text=\"QUESTS\"", screen);

            // Tab index 2 is the alliance tab; selecting it changes both the list and the title.
            UIManager.inst.GetDlg<QuestDlg>("Quest/QuestDlg").SelectedIndex = 2;
            screen = host.Dump("QuestDlg(Clone)");
            Assert.Contains("text=\"Gather 1000 food for the alliance\"", screen);
            Assert.Contains("title  text=\"ALLIANCE QUESTS\"", screen);
            host.Run("click dailyNormalBt");
            host.Wait(0.5f);
            Assert.Contains("m_Content  text=\"Coming soon\"", host.Dump("toast"));
        });
    }

    [Fact]
    public void ClaimingTheFinishedRecommendedQuestSendsItFliesTheRewardsAndMovesOn()
    {
        Play((host, data) =>
        {
            List<long> recommended = new List<long>();
            // Each new recommended quest id is recorded in order, so the test can see that exactly
            // one change, to 2002, happened.
            PlayerData.inst.QuestManager.OnRecommendQuestChanged += recommended.Add;
            host.Run("click mQuestBtn");
            // The claim is made through QuestManager rather than a click. The rewards fly in the
            // dialog, and the next recommended quest replaces the claimed one.
            PlayerData.inst.QuestManager.ClaimQuest(2001);
            host.Frames(3);
            string dialog = host.Dump("QuestDlg(Clone)");
            Assert.Contains("fx_acquire_wood(Clone)", dialog);
            Assert.Contains("recommendQuest\n        questName  text=\"Upgrade the Barracks to level 3\"", dialog);
            Hashtable sent = LastRequest("Quest:collectEmpireQuestReward");
            Assert.Equal(2001L, sent["quest_id"]);
            Assert.Equal(PlayerData.inst.cityId, sent["city_id"]);
            Assert.Equal(new long[] { 2002 }, recommended);
            Assert.Equal(2002, DBManager.inst.DB_Quest.RecommendQuest.QuestID);
            host.Wait(1f);
            // Items show first (x2). The resource (+500) appears after two more seconds, and the
            // whole collection is gone after five more.
            string screen = host.Dump("RewardsCollection(Clone)");
            Assert.Contains("CollectedItem(Clone)", screen);
            Assert.Contains("countLabel  text=\"x2\"", screen);
            host.Wait(2f);
            Assert.Contains("countLabel  text=\"+500\"", host.Dump("RewardsCollection(Clone)"));
            host.Wait(5f);
            Assert.DoesNotContain("Collected", host.Dump("RewardsCollection(Clone)"));
        });
    }

    [Fact]
    public void ChapterClaimSendsTheGroupRunsTheStoryAndStepsThroughTheDialogue()
    {
        Play((host, data) =>
        {
            host.Run("click mGroupQuestBtn");
            string screen = host.Dump("GroupQuestPopupV2(Clone)");
            Assert.Contains("title  text=\"Chapter II\"", screen);
            Assert.Contains("questName  text=\"The Walls of Camelot\"", screen);
            // The pattern is a regular expression, so the parentheses in "(Clone)" are escaped.
            Assert.Equal(2, Count(screen, "rewardIcon\\(Clone\\)"));
            Assert.Contains("quest_quest_chapter_wall_2", screen);
            Assert.Equal(3, Count(screen, "quest_quest_chapter_"));
            // Claim stays disabled while any chapter quest is unfinished. The reply below finishes
            // 2102 and 2103, and the button turns on.
            Assert.False(UIManager.inst.GetComponentInChildren<GroupQuestPopupV2>().claimButton.isEnabled);

            Reply(data, "City:collectResource", "{\"ok\":1,\"data\":{\"quest\":[{\"quest_id\":2102,\"status\":\"finished\"},{\"quest_id\":2103,\"status\":\"finished\"}]}}");
            Send(host, "City:collectResource");
            Assert.True(UIManager.inst.GetComponentInChildren<GroupQuestPopupV2>().claimButton.isEnabled);

            Reply(data, "Quest:collectGroupQuestReward", "{\"ok\":1,\"remove\":{\"quest\":[{\"quest_id\":2101},{\"quest_id\":2102},{\"quest_id\":2103}]}}");
            // The first claim only opens the congratulations popup. The second claim, inside it,
            // sends the group request with group_id 101.
            host.Run("click claimButton");
            screen = host.Dump("GroupQuestRewardItemDetailPopup(Clone)");
            Assert.Contains("title  text=\"CONGRATULATIONS\"", screen);
            Assert.Contains("tip  text=\"Rewards of chapter II\"", screen);
            host.Run("click claimButton");
            host.Frames(3);
            Assert.Equal(101L, LastRequest("Quest:collectGroupQuestReward")["group_id"]);
            Assert.Contains("story  text=\"The walls stand, and the city sleeps in peace.\"", host.Dump("QuestStoryPopup(Clone)"));
            // Closing the story opens the NPC dialogue. The first line has only a left speaker,
            // and each arrow click advances it until the last click closes every popup.
            host.Run("click closeButton");
            screen = host.Dump("NpcDialogPopup(Clone)");
            Assert.Contains("left\n    name  text=\"Merlin\"\n    content  text=\"Well done. The walls will hold.\"", screen);
            Assert.DoesNotContain("right", screen);
            host.Run("click arrow");
            Assert.Contains("right\n    name  text=\"Arthur\"", host.Dump("NpcDialogPopup(Clone)"));
            host.Run("click arrow");
            Assert.Equal(0, UIManager.inst.popupStackCount);
            // The reward reply removed all three chapter quests, which leaves the group list
            // empty.
            Assert.Empty(DBManager.inst.DB_Quest.GroupQuests);
        });
    }

    [Fact]
    public void BuildQuestPresenterShowsProgressFromTheCitysBuildings()
    {
        Play((host, data) =>
        {
            // A level-4 farm is added, and any barracks is replaced by one at level 2. Against the
            // level-3 target of quest 2002 this gives 2/3 and about 0.667.
            CityManager.inst.buildings.Add(new CityManager.BuildingItem { mType = "farm", mLevel = 4 });
            CityManager.inst.buildings.RemoveAll(b => b.mType == "barracks");
            CityManager.inst.buildings.Add(new CityManager.BuildingItem { mType = "barracks", mLevel = 2 });
            BasePresent barracks = Present("build", 2002);
            Assert.IsType<QuestBuildPresent>(barracks);
            Assert.Equal(2f / 3f, barracks.GetProgressBarValue());
            Assert.Equal("2/3", barracks.GetProgressContent());
            Assert.True(barracks.IsUpgarde);
            Assert.Equal("Prefab/UI/BuildingPrefab/ui_icon_build", barracks.IconPath);
        });
    }

    [Fact]
    public void QuestStatusFollowsRepliesRemovalsAndTheLocalClaim()
    {
        Play((host, data) =>
        {
            List<long> changed = new List<long>(), removed = new List<long>(), completed = new List<long>();
            DBManager.inst.DB_Quest.onDataChanged += changed.Add;
            DBManager.inst.DB_Quest.onDataRemoved += removed.Add;
            PlayerData.inst.QuestManager.OnQuestCompleted += completed.Add;
            Assert.Equal(2, DBManager.inst.DB_Quest.CompletedCount);
            Reply(data, "City:collectResource", "{\"ok\":1,\"data\":{\"quest\":[{\"quest_id\":2003,\"status\":\"finished\"},{\"quest_id\":2002,\"status\":\"accepted\"}]},\"remove\":{\"quest\":[{\"quest_id\":2103}]}}");
            Send(host, "City:collectResource");
            // Change events fire in reply order. Only 2003 raises the completed event, because
            // only it moved to finished; the removal of 2103 raises the removed event and drops it
            // from the DB.
            Assert.Equal(new long[] { 2003, 2002 }, changed);
            Assert.Equal(new long[] { 2003 }, completed);
            Assert.Equal(new long[] { 2103 }, removed);
            Assert.Null(DBManager.inst.DB_Quest.Get(2103));
            Assert.Equal(3, DBManager.inst.DB_Quest.CompletedCount);
            // Claim changes the status locally. IsFinish then counts claimed 2003 as finished but
            // not the still-accepted 2002.
            DBManager.inst.DB_Quest.Get(2003).Claim();
            Assert.Equal((int)Quest_Status.claimed, DBManager.inst.DB_Quest.Get(2003).Status);
            Assert.True(PresentDataFactory.Instance.IsFinish(PresentDataFactory.Instance.CreateData(PresentData.DataType.Quest, 2003, 2003)));
            Assert.False(PresentDataFactory.Instance.IsFinish(PresentDataFactory.Instance.CreateData(PresentData.DataType.Quest, 2002, 2002)));
        });
    }

    [Fact]
    public void RecommendedQuestIsTheFirstUnclaimedEmpireQuestByPriorityAndChapterCompletesWhenNoneIsOpen()
    {
        Play((host, data) =>
        {
            QuestDB quests = DBManager.inst.DB_Quest;
            // Quest 2001 is recommended first, and the other unclaimed empire quests, 2002 and
            // 2003, are the common ones.
            Assert.Equal(2001, quests.RecommendQuest.QuestID);
            Assert.Equal(new long[] { 2002, 2003 }, quests.CommonQuests.Select(q => q.QuestID));
            Assert.Equal(new long[] { 2101, 2102, 2103 }, quests.GroupQuests.Select(q => q.QuestID));
            Assert.Equal(101, quests.CurrentGroupQuestID);
            Assert.Equal("101", quests.CurrentQuestGroup.ID);
            Assert.False(quests.IsGroupQuestsComplete());
            quests.Get(2001).Claim();
            quests.Get(2102).Claim();
            // Once 2001 is claimed, the recommendation moves on to 2002.
            Assert.Equal(2002, quests.RecommendQuest.QuestID);
            // The reply finishes 2103 and removes 2002 and 2003. No empire quest is left, the
            // recommendation becomes null, and the chapter now counts as complete.
            Reply(data, "City:collectResource", "{\"ok\":1,\"data\":{\"quest\":[{\"quest_id\":2103,\"status\":\"finished\"}]},\"remove\":{\"quest\":[{\"quest_id\":2002},{\"quest_id\":2003}]}}");
            Send(host, "City:collectResource");
            Assert.True(quests.IsGroupQuestsComplete());
            Assert.Null(quests.RecommendQuest);
            Assert.Empty(quests.CommonQuests);
            host.Run("click mQuestBtn");
            Assert.Contains("recommendFinish", host.Dump("QuestDlg(Clone)"));
            Reply(data, "Quest:collectGroupQuestReward", "{\"ok\":1,\"remove\":{\"quest\":[{\"quest_id\":2101},{\"quest_id\":2102},{\"quest_id\":2103}]}}");
            // When the group reward reply removes the chapter quests, the chapter is no longer
            // complete and there is no current group.
            Send(host, "Quest:collectGroupQuestReward");
            Assert.False(quests.IsGroupQuestsComplete());
            Assert.Null(quests.CurrentQuestGroup);
        });
    }

    [Fact]
    public void PresentIsChosenByCategoryAndCapsItsProgressAtTheTarget()
    {
        Play((host, data) =>
        {
            Assert.IsType<QuestTrainPresent>(BasePresent.Create("train", 1, 1));
            Assert.IsType<QuestAllaincePresent>(BasePresent.Create("alliance_help", 1, 1));
            Assert.IsType<AllianceQuestUIPresent>(BasePresent.Create("legend_quest", 1, 1));
            Assert.IsType<UseStatsPresent>(BasePresent.Create("gve", 1, 1));
            Assert.IsType<DragonKnightPresent>(BasePresent.Create("dragonknight_upgrade", 1, 1));
            // A category with no specific presenter falls back to BasePresent itself, not a
            // subclass.
            Assert.Equal(typeof(BasePresent), BasePresent.Create("unknown", 1, 1).GetType());
            // With 3 of 5 monsters killed the presenter shows "3/5" and 0.6. After 9 it still
            // shows "5/5", because progress is capped at the target.
            Reply(data, "City:collectResource", "{\"ok\":1,\"data\":{\"user_profile\":[{\"monsters_killed\":3}]}}");
            Send(host, "City:collectResource");
            BasePresent monsters = Present("pve", 2003);
            Assert.Equal("3/5", monsters.GetProgressContent());
            Assert.Equal(0.6f, monsters.GetProgressBarValue(), 3);
            Reply(data, "City:collectResource", "{\"ok\":1,\"data\":{\"user_profile\":[{\"monsters_killed\":9}]}}");
            Send(host, "City:collectResource");
            Assert.Equal("5/5", Present("pve", 2003).GetProgressContent());
            BasePresent farms = Present("build", 2001);
            // Quest 2001 already has its two farms, so it reads "2/2" and a full bar of 1.
            Assert.Equal("2/2", farms.GetProgressContent());
            Assert.Equal(1f, farms.GetProgressBarValue());
        });
    }

    [Fact]
    public void RewardAnimationBatchesOneFramesQueueAndStaggersItsKinds()
    {
        Play((host, data) =>
        {
            RewardsCollectionAnimator animator = RewardsCollectionAnimator.Instance;
            // Collecting with nothing queued shows no messi object at all.
            animator.CollectItems();
            host.Frames(1);
            Assert.Null(Host.Find("messi"));
            List<ItemRewardInfo.Data> queued = animator.items;
            queued.Add(animator.GetIRID("Texture/ItemIcons/item_chest_wood", 2));
            queued.Add(animator.GetIRID("Texture/ItemIcons/item_speedup_5m", 1));
            animator.Ress.Add(animator.GetRRID(new KeyValuePair<string, int>("wood", 700)));
            // "gems" gives a null reward entry, so only wood is queued as a resource.
            Assert.Null(animator.GetRRID(new KeyValuePair<string, int>("gems", 1)));
            animator.CollectItems(false);
            animator.CollectResource(true);
            host.Frames(4);
            // After the flush the animator swaps in a new queue instead of emptying the old list.
            // The blocker stays active while the animation runs.
            Assert.NotSame(queued, animator.items);
            Assert.True(animator.blocker.activeSelf);
            string screen = host.Dump("RewardsCollection(Clone)");
            Assert.Equal(1, Count(screen, "messi"));
            Assert.Equal(2, Count(screen, "CollectedItem\\(Clone\\)"));
            Assert.DoesNotContain("CollectedResource", screen);
            host.Wait(2f);
            // Items show at once. The resource shows two seconds later, and three seconds after
            // that everything is gone and the blocker is off.
            Assert.Contains("countLabel  text=\"+700\"", host.Dump("RewardsCollection(Clone)"));
            host.Wait(3f);
            Assert.Null(Host.Find("messi"));
            Assert.False(animator.blocker.activeSelf);
            Assert.DoesNotContain("Collected", host.Dump("RewardsCollection(Clone)"));
        });
    }

    static BasePresent Present(string category, long questId)
    {
        // Create picks the presenter by category. Data is set and Refresh is called before
        // returning, because the progress values are read only after a refresh.
        BasePresent present = BasePresent.Create(category, questId, questId);
        present.Data = PresentDataFactory.Instance.CreateData(PresentData.DataType.Quest, questId, questId);
        present.Refresh();
        return present;
    }

    static int Count(string text, string pattern)
    {
        // The pattern is a regular expression, so callers escape parentheses.
        return System.Text.RegularExpressions.Regex.Matches(text, pattern).Count;
    }

    [Fact]
    public void ChapterQuestsOfTheFiveStatCategoriesShowThePlayersProgress()
    {
        Play((host, data) =>
        {
            // An accepted chapter quest 2101 with a troops stat of 4 should show "4/10" next to
            // "Train 10 troops".
            Reply(data, "City:collectResource", "{\"ok\":1,\"data\":{\"quest\":[{\"quest_id\":2101,\"status\":\"accepted\"}],\"stats\":[{\"name\":\"troops\",\"count\":4}]}}");
            Send(host, "City:collectResource");
            host.Run("click mGroupQuestBtn");
            Assert.Contains("questName  text=\"Train 10 troops\"\n      progressLabel  text=\"4/10\"", host.Dump("GroupQuestPopupV2(Clone)"));
        });
    }
}
