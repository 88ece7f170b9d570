/*
 * Drives event popups (doom plan, dice ten-win, advent login, first anniversary and kingdom
 * relocation) against a booted Host. Play copies the server data into a fresh folder and lets
 * prepare edit configs and replies before boot. It then runs the test body, and always closes
 * popups and shuts the host down. Reply stores a canned reply under the action's name. Several
 * tests change singletons such as PlayerData, payloads and ItemBag directly, then reopen a popup
 * or re-query to see the effect.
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

public class EventTests
{
    static string Temp(string name)
    {
        // A new GUID-named root per call keeps the data and persistent folders apart from every
        // other run.
        return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "event-tests-" + Guid.NewGuid().ToString("N"), name)).FullName;
    }

    static void Play(Action<string> prepare, Action<Host> run)
    {
        string data = Temp("data");
        TestData.CopyServerData(data);
        prepare(data);
        Host host = new Host(Temp("persistent"));
        host.StartServer(data);
        host.Boot();
        host.Wait(5f);
        try
        {
            run(host);
        }
        finally
        {
            // Popups are closed before shutdown so none opened by this test stay registered in
            // UIManager for the next one.
            UIManager.inst.CloseAllPopup();
            host.Shutdown();
        }
    }

    static void Reply(string data, string action, string json)
    {
        // ':' becomes '_' in the file name, so "PlanDoom:getInfo" is stored as
        // replies/PlanDoom_getInfo.json.
        File.WriteAllText(Path.Combine(data, "replies", action.Replace(':', '_') + ".json"), json);
    }

    // The chapters allow the doom plan icon from rank 6 on.
    static void ChapterSix(string data)
    {
        string groups = Path.Combine(data, "config", "quest_group.json");
        // This is a plain text substitution; if the pattern is not in the file, the config stays
        // unchanged and no error is raised.
        File.WriteAllText(groups, File.ReadAllText(groups).Replace("\"quest_group_101_end\",2", "\"quest_group_101_end\",6"));
    }

    [Fact]
    public void DoomPlanIconOpensTheMapWhoseFragmentsCombineAndTheChestClaimsOnlyWhenCombined()
    {
        Play(data =>
        {
            ChapterSix(data);
            string drops = Path.Combine(data, "config", "drop_main.json");
            // Replace swaps every "}", so this relies on drop_main.json being a flat object whose
            // only closing brace ends the file. Rows 7 to 10 are appended as drops of group 501.
            File.WriteAllText(drops, File.ReadAllText(drops).Replace("}", ", \"7\": [501, 3001, 0, 1, 1, 1], \"8\": [501, 3002, 0, 1, 1, 3], \"9\": [501, 3001, 0, 1, 1, 4], \"10\": [501, 3002, 0, 1, 1, 5]}"));
            // getInfo reports 10 fragments with status 0, and merge answers status 1.
            Reply(data, "PlanDoom:getInfo", "{\"ok\":1,\"payload\":{\"progress\":10,\"status\":0}}");
            Reply(data, "PlanDoom:merge", "{\"ok\":1,\"payload\":{\"status\":1}}");
        }, host =>
        {
            Assert.Contains(Host.Server.Posts, p => p.Contains("PlanDoom:getInfo"));
            host.Run("click DoomPlanHud/m_RootNode");
            host.Frames(2);
            // With 10 of 10 fragments, the bar's value is 1 and the container holds ten fragment
            // cells.
            Assert.Contains("progress  value=1\n  progressContent  text=\"Fragments: 10/10\"", host.Dump("DommsdayPopup(Clone)"));
            Assert.Equal(10, Host.Find("container").transform.childCount);
            // The stamp starts hidden, appears within half a second scaled above 3.5, and settles
            // at scale 1 about 1.1 seconds later.
            Transform stamp = Host.Find("Fragment_1").transform.Find("dingTexture");
            Assert.False(stamp.gameObject.activeSelf);
            host.Wait(0.5f);
            Assert.True(stamp.gameObject.activeSelf);
            Assert.True(stamp.localScale.x > 3.5f);
            host.Wait(1.1f);
            Assert.Equal(1f, stamp.localScale.x);
            host.Run("click chestClose");
            host.Run("click claimBt");
            // Claiming before the map is combined only toasts.
            Assert.Equal("Complete the map first.", UIManager.inst.toast.m_Content.text);
            string rows = host.Dump("DommsdayRewardsPopup(Clone)");
            // The rewards popup lists the definite drop first, then one row for each of the five
            // chance tiers.
            Assert.Contains("labels[0]  text=\"Definite: 1-3 [ffffff]5m Speedup[-]\"", rows);
            foreach (string chance in new[] { "Low", "Lower", "Medium", "Higher", "High" })
            {
                Assert.Contains("text=\"" + chance + ": 1 ", rows);
            }
            host.Run("click DommsdayRewardsPopup(Clone)/closeButton");
            host.Run("click combineButton");
            host.Wait(2f);
            // Combining posts merge and swaps the fragment container for mapContainer. After that,
            // claiming the chest posts claimReward.
            Assert.Contains(Host.Server.Posts, p => p.Contains("PlanDoom:merge"));
            Assert.NotNull(Host.Find("DommsdayPopup(Clone)/mapContainer"));
            Assert.Null(Host.Find("DommsdayPopup(Clone)/container"));
            host.Run("click chestClose");
            host.Run("click claimBt");
            host.Frames(3);
            Assert.Contains(Host.Server.Posts, p => p.Contains("PlanDoom:claimReward"));
        });
    }

    [Fact]
    public void DoomPlanStatusFollowsTheFragmentsAndTheServerStatus()
    {
        Play(ChapterSix, host =>
        {
            // Each row is progress, server status, expected CanCombine and expected ShowIcon.
            // (3,0) shows the icon only; (10,0) can combine; (10,1) cannot combine; (10,2) hides
            // the icon too.
            foreach (long[] c in new[] { new long[] { 3, 0, 0, 1 }, new long[] { 10, 0, 1, 1 }, new long[] { 10, 1, 0, 1 }, new long[] { 10, 2, 0, 0 } })
            {
                Reply(Host.Server.DataFolder, "PlanDoom:getInfo", "{\"ok\":1,\"payload\":{\"progress\":" + c[0] + ",\"status\":" + c[1] + "}}");
                // Dispose then Initialize makes the payload ask for getInfo again, reading the
                // reply just written. Three frames let it arrive.
                DoomPlanPayload.Instance.Dispose();
                DoomPlanPayload.Instance.Initialize();
                host.Frames(3);
                Assert.Equal(c[0] / 10f, DoomPlanPayload.Instance.GetProgressValue());
                Assert.Equal(c[2] == 1, DoomPlanPayload.Instance.CanCombine());
                Assert.Equal(c[3] == 1, DoomPlanPayload.Instance.ShowIcon());
            }
        });
    }

    [Fact]
    public void DiceTenWinPopupShowsTenTicketsWhoseMultipliersCycleThenShowTheRealMultiple()
    {
        Play(data => { }, host =>
        {
            // Ten rewards, all with amount 5 and multiple 3. Only the first is a score reward, so
            // its item icon stays hidden while the others show the count.
            List<DiceData.RewardData> rewards = Enumerable.Range(0, 10).Select(i => new DiceData.RewardData { IsRewardScore = i == 0, Amount = 5, ItemId = 3001, Multiple = 3 }).ToList();
            DicePayload.Instance.TempDiceData.PropsImagePath = "Texture/Dice/dice_props";
            UIManager.inst.OpenPopup("Dice/DiceTenWinPopup", new DiceTenWinPopup.Parameter { rewardDataList = rewards });
            DiceRewardWinSlot[] slots = Host.Find("DiceTenWinPopup(Clone)").GetComponentsInChildren<DiceRewardWinSlot>();
            Assert.Equal(10, slots.Length);
            Assert.False(slots[0].transform.Find("_itemIconRenderer").gameObject.activeSelf);
            Assert.Equal("5", slots[1].transform.Find("_itemIconRenderer/_labelRewardCount").GetComponent<UILabel>().text);
            UILabel multiplier = slots[1].transform.Find("_labelRewardMultiplier").GetComponent<UILabel>();
            List<string> shown = new List<string> { multiplier.text };
            // For 96 frames, each change of the multiplier label is recorded. It starts empty,
            // cycles x1 to x6 and x1 to x4, then stops at the real multiple x3.
            for (int i = 0; i < 96; i++)
            {
                host.Frames(1);
                if (multiplier.text != shown[shown.Count - 1])
                {
                    shown.Add(multiplier.text);
                }
            }
            Assert.Equal(new[] { "", "x1", "x2", "x3", "x4", "x5", "x6", "x1", "x2", "x3", "x4", "x3" }, shown);
        });
    }

    [Fact]
    public void AdventCardsShowTheirStatesAndTheActiveDayClaimsUntilFatherChristmasAfterDay25()
    {
        Play(data => { }, host =>
        {
            // Builds a Christmas login payload that started the given number of days ago (86400
            // seconds each), with day 1 already received.
            Func<long, Hashtable> christmas = days => new Hashtable { { "super_log_in_christmas", new Hashtable { { "start_time", NetServerTime.inst.ServerTimestamp - days * 86400 }, { "got", new ArrayList { 1L } } } } };
            SuperLoginPayload.Instance.Decode(christmas(2));
            UIManager.inst.OpenPopup("SuperLogin/SuperLoginChristmasEvePopup");
            Func<int, string> state = day =>
            {
                Transform card = Host.Find("Day_" + day).transform;
                return string.Concat(new[] { "dailyCardClaimed", "dailyCardExpired", "dailyCardActived" }.Where(o => card.Find(o).gameObject.activeSelf));
            };
            // Two days in, day 1 is claimed, day 2 is expired, day 3 is active and day 4 has no
            // state yet.
            Assert.Equal(new[] { "dailyCardClaimed", "dailyCardExpired", "dailyCardActived", "" }, new[] { state(1), state(2), state(3), state(4) });
            host.Run("click Day_4/normalDayNode");
            // Tapping a future day must not open the gift popup.
            Assert.Null(Host.Find("SuperLoginChristmasEveGiftPopup(Clone)"));
            host.Run("click Day_3/normalDayNode");
            host.Run("click receiveGiftButton");
            host.Frames(3);
            Assert.Contains(Host.Server.Posts, p => p.Contains("superLogin:receiveDailyReward"));
            Assert.Equal("dailyCardClaimed", state(3));
            Assert.Null(Host.Find("fatherChristmasAnim"));
            // After 24 days, day 25 is active; receiving it removes itemRoot and plays the Father
            // Christmas animation.
            SuperLoginPayload.Instance.Decode(christmas(24));
            host.Run("click Day_25/eveDayNode");
            host.Run("click receiveGiftButton");
            host.Frames(3);
            Assert.Null(Host.Find("itemRoot"));
            Assert.NotNull(Host.Find("fatherChristmasAnim/fatherChristmas"));
            host.Run("click FirstAnniversaryEntranceUI");
            Assert.Null(Host.Find("FirstAnniversaryPopup(Clone)"));
            // The anniversary entrance opens its popup only after the payload carries a
            // super_log_in_1_year_celebration window starting at 0.
            SuperLoginPayload.Instance.Decode(new Hashtable { { "super_log_in_1_year_celebration", new Hashtable { { "start_time", 0L }, { "end_time", 1900000000L } } } });
            host.Run("click FirstAnniversaryEntranceUI");
            Assert.NotNull(Host.Find("FirstAnniversaryPopup(Clone)"));
        });
    }

    [Fact]
    public void GoBackPopupCountsDownListsItsConditionsAndGoBackIsSent()
    {
        Play(data => Reply(data, "kingdomMigrate:goBack", "{\"ok\":1,\"data\":{\"user\":[{\"uid\":1001,\"world_id\":7}]}}"), host =>
        {
            UserData user = PlayerData.inst.userData;
            user.world_id = PlayerData.inst.CityData.Location.K;
            user.allianceId = 5;
            user.LastWorldID = 7;
            // The player is in their own kingdom but in alliance 5, with 65 seconds left. That
            // shows as 00:01:05, and 00:01:03 two seconds later.
            user.RelocationInfo = new RelocationData { goBackTime = NetServerTime.inst.ServerTimestamp + 65 };
            UIManager.inst.OpenPopup("Activity/Relocation/ServerRelocationRepentPopup");
            Assert.Contains("LabelTime  text=\"Go back within: 00:01:05\"\n  LabelCondition  text=\"No alliance: not met\\nOwn kingdom: met\\nMarches home: met\\nNo auction hold: met\"\n  ButtonConfirm\n    LabelButtonConfirm  text=\"GO BACK TO #7\"", host.Dump("ServerRelocationRepentPopup(Clone)"));
            host.Wait(2f);
            Assert.Equal("Go back within: 00:01:03", Host.Find("LabelTime").GetComponent<UILabel>().text);
            host.Run("click ButtonConfirm");
            // Confirming while in an alliance opens an alert instead of the confirm popup.
            Assert.Contains("title  text=\"ALERT\"\n  content  text=\"Leave your alliance before going back.\"", host.Dump("ChooseConfirmationBox(Clone)"));
            Assert.Contains("text=\"OKAY\"", host.Dump("ChooseConfirmationBox(Clone)"));
            host.Run("click centerButton");
            // Once the alliance is cleared, confirming opens the second popup. Its confirm posts
            // goBack, whose reply moves the user to world 7, and a toast follows.
            user.allianceId = 0;
            host.Run("click ButtonConfirm");
            Assert.Contains("LabelButtonConfirm  text=\"GO BACK TO #7\"", host.Dump("ServerRelocationConfirmPopup(Clone)"));
            host.Run("click ServerRelocationConfirmPopup(Clone)/ButtonConfirm");
            host.Frames(3);
            Assert.Contains(Host.Server.Posts, p => p.Contains("kingdomMigrate:goBack"));
            Assert.Null(Host.Find("ServerRelocationConfirmPopup(Clone)"));
            Assert.Equal("You are back in kingdom #7.", UIManager.inst.toast.m_Content.text);
        });
    }

    [Fact]
    public void RelocationChecksStopAtTheFirstFailureInOrder()
    {
        Play(data => { }, host =>
        {
            ServerRelocationManager srm = ServerRelocationManager.Instance;
            UserData user = PlayerData.inst.userData;
            // failsWith closes popups, runs the check, renders a frame, and requires both a
            // failure and the term somewhere in the dump.
            Func<string, bool> failsWith = term =>
            {
                UIManager.inst.CloseAllPopup();
                bool ok = srm.CheckRelocationConditions();
                host.Frames(1);
                return !ok && host.Dump().Contains(term);
            };
            // Each step clears the previous failure and introduces the next, proving the order:
            // scroll, alliance, own kingdom, marches, cooldown, stronghold level, registration
            // age, then auction hold.
            Assert.True(failsWith("Relocation scroll"));
            // Decoding item 9001 with count 1 must make the count under RELOCATE_ITEM_NAME equal
            // 1.
            ItemBag.Instance.Decode(new Hashtable { { "9001", 1L } });
            user.allianceId = 5;
            Assert.Equal(1, ItemBag.Instance.GetItemCount(ServerRelocationManager.RELOCATE_ITEM_NAME));
            Assert.True(failsWith("Leave your alliance"));
            user.allianceId = 0;
            user.world_id = PlayerData.inst.CityData.Location.K + 1;
            Assert.True(failsWith("your own kingdom"));
            user.world_id = PlayerData.inst.CityData.Location.K;
            DBManager.inst.DB_March.UpdateDatas(new ArrayList { new Hashtable { { "march_id", 1L }, { "owner_uid", PlayerData.inst.uid } } }, 0);
            Assert.True(failsWith("Recall all marches"));
            DBManager.inst.DB_March.RemoveDatas(new ArrayList { new Hashtable { { "march_id", 1L } } }, 0);
            user.RelocationInfo = new RelocationData { punishEndTime = NetServerTime.inst.ServerTimestamp + 60 };
            Assert.True(failsWith("on cooldown"));
            user.RelocationInfo.punishEndTime = 0;
            ActivityManager.Intance.OutRelocationData.StrongholdLevel = 99;
            Assert.True(failsWith("Stronghold above level"));
            ActivityManager.Intance.OutRelocationData.StrongholdLevel = 0;
            ActivityManager.Intance.OutRelocationData.MinRegisterDay = 1;
            user.CTime = NetServerTime.inst.ServerTimestamp;
            // A registration too recent for MinRegisterDay fails with the same stronghold text as
            // the level check.
            Assert.True(failsWith("Stronghold above level"));
            user.CTime = 0;
            user.AuctionHoldGoldDic = new Hashtable { { "1", 10L } };
            Assert.True(failsWith("held by an auction"));
            user.AuctionHoldGoldDic.Clear();
            // With every condition cleared, the check passes.
            Assert.True(srm.CheckRelocationConditions());
        });
    }
}
