/*
 * Tests the alliance screens and services against a booted Host: gifts (claiming, offering,
 * paging, honour and expiry), the ban list, the recommendation tip, resource and goods requests,
 * the applicant, embassy, defence and fund rows, and the alliance config tables. Play works like
 * the activity tests' Play but edits the init reply so the player is in alliance 55, or in 0 for a
 * non-member, and adds user and alliance rows for members. It records the data folder in Data so
 * Reply can rewrite a reply while a test runs. Apply feeds JSON through RequestManager, Row
 * instantiates a prefab on its own, and Sent lists the params of each posted action in order.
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

public class AllianceTests
{
    /// <summary>
    /// Static, so it always holds the folder of the most recent Play, which is where Reply writes.
    /// </summary>
    static string Data;

    static string Temp(string name)
    {
        return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "alliance-tests-" + Guid.NewGuid().ToString("N"), name)).FullName;
    }

    /// <summary>
    /// edit runs before init.json is rewritten, and both rewrites are plain text replaces that
    /// change nothing if their marker text is missing. A member gets alliance_id 55 plus user rows
    /// 1001 to 1003 and an alliance row with 150 honour in which 1002 has status -1. A non-member
    /// gets alliance_id 0 and none of these rows. Unlike the activity tests, no dialog is closed
    /// before run.
    /// </summary>
    static void Play(Action<Host> run, bool member = true, Action<string> edit = null)
    {
        string data = Data = Temp("data");
        TestData.CopyServerData(data);
        if (edit != null)
        {
            edit(data);
        }
        string init = Path.Combine(data, "replies", "init.json");
        File.WriteAllText(init, File.ReadAllText(init).Replace("\"city_id\": 2001,", "\"city_id\": 2001, \"alliance_id\": " + (member ? 55 : 0) + ","));
        if (member)
        {
            File.WriteAllText(init, File.ReadAllText(init).Replace("\"data\": {", "\"data\": {\"user\": [{\"uid\": 1001, \"name\": \"Ulric\", \"alliance_id\": 55}, {\"uid\": 1002, \"name\": \"Ansgar\", \"power\": 900, \"portrait\": 4}, {\"uid\": 1003, \"name\": \"Brun\", \"power\": 700}], \"alliance\": [{\"alliance_id\": 55, \"honor\": 150, \"members\": [{\"uid\": 1001, \"status\": 1}, {\"uid\": 1002, \"status\": -1}]}],"));
        }
        Host host = new Host(Temp("persistent"));
        host.StartServer(data);
        host.Boot();
        host.Wait(5f);
        try
        {
            run(host);
            // Only checked when run returns; a failed assertion still reaches the finally block.
            Assert.Empty(EngineLoop.Exceptions);
        }
        finally
        {
            UIManager.inst.CloseDlg();
            UIManager.inst.CloseAllPopup();
            host.Shutdown();
        }
    }

    /// <summary>
    /// The action's colon becomes an underscore, so "AllianceGift:loadClaimable" rewrites
    /// AllianceGift_loadClaimable.json in the running test's data folder.
    /// </summary>
    static void Reply(string action, string json)
    {
        File.WriteAllText(Path.Combine(Data, "replies", action.Replace(':', '_') + ".json"), json);
    }

    /// <summary>
    /// Keeps every post with that action in send order and gives its params, or an empty Hashtable
    /// when it had none, so Count and Single also work for actions sent without params.
    /// </summary>
    static List<Hashtable> Sent(string action)
    {
        return Host.Server.Posts.Select(r => (Hashtable)Utils.Json2Object(r, true)).Where(r => (string)r["action"] == action).Select(r => r["params"] as Hashtable ?? new Hashtable()).ToList();
    }

    /// <summary>
    /// Loads the prefab from Resources, instantiates it with no parent and returns its component of
    /// type T; tests then drive that row directly and find it in dumps under its "(Clone)" name.
    /// </summary>
    static T Row<T>(string prefab) where T : Component
    {
        return ((GameObject)UnityEngine.Object.Instantiate(Resources.Load(prefab))).GetComponent<T>();
    }

    /// <summary>
    /// Hands the parsed JSON to RequestManager.inst.Apply; several tests check the effect right
    /// after this call, without letting a frame pass.
    /// </summary>
    static void Apply(string json)
    {
        RequestManager.inst.Apply((Hashtable)Utils.Json2Object(json, true));
    }

    [Fact]
    public void GiftServiceRunsWhileThePlayerIsInTheAlliance()
    {
        Play(host =>
        {
            // The member boot sends loadStats once, and the claimable count starts at 2.
            Assert.Single(Sent("AllianceGift:loadStats"));
            Assert.Equal(2, AlliancePackageManager.Instance.CanClaimCount);
            host.Run("open AlliancePackage/AlliancePackageMainDialog Dlg");
            // A push on the alliance_gift port sets the claimable count directly, here to 5.
            MessageHub.inst.GetPortByAction("alliance_gift").Dispatch(Utils.Hash("claimable_amount", 5L));
            Assert.Equal(5, AlliancePackageManager.Instance.CanClaimCount);
            // Setting the player's alliance_id to 0 means leaving: the gift dialog closes with a
            // toast, and later pushes are ignored, so the count stays 5 after the push of 7.
            Apply("{\"data\": {\"user\": [{\"uid\": 1001, \"alliance_id\": 0}]}}");
            host.Frames(3);
            Assert.Null(Host.Find("AlliancePackageMainDialog(Clone)"));
            Assert.Contains("text=\"You left the alliance\"", host.Dump("toast"));
            MessageHub.inst.GetPortByAction("alliance_gift").Dispatch(Utils.Hash("claimable_amount", 7L));
            Assert.Equal(5, AlliancePackageManager.Instance.CanClaimCount);
            // Rejoining starts the service again, which shows as a second loadStats post.
            Apply("{\"data\": {\"user\": [{\"uid\": 1001, \"alliance_id\": 55}]}}");
            host.Frames(3);
            Assert.Equal(2, Sent("AllianceGift:loadStats").Count);
        });
    }

    [Fact]
    public void GiftDialogListsAPageOfGiftsAndPagesOn()
    {
        Play(host =>
        {
            host.Run("open AlliancePackage/AlliancePackageMainDialog Dlg");
            host.Frames(3);
            string screen = host.Dump("AlliancePackageMainDialog(Clone)");
            // Each tile shows its gift name, its sender and its time left; the second sender is
            // shown as "Mysterious Commander".
            Assert.Contains("LabelPackageName  text=\"Iron Gift\"\n        LabelPlayerName  text=\"Ansgar\"\n        LabelLeftTime  text=\"02:00:00\"", screen);
            Assert.Contains("LabelPackageName  text=\"Gold Gift\"\n        LabelPlayerName  text=\"Mysterious Commander\"\n        LabelLeftTime  text=\"00:20:00\"", screen);
            Assert.Contains("LabelNotifyClaim  text=\"2\"", screen);
            host.Run("click Pager/ButtonRight");
            host.Frames(3);
            // The first load asked for page 0; after ButtonRight the next load asks for page 2,
            // and exactly these two loads are expected, in this order.
            Assert.Equal(new long[] { 0, 2 }, Sent("AllianceGift:loadClaimable").Select(p => (long)p["page"]));
        });
    }

    [Fact]
    public void SingleGiftPopupShowsItsContentsAndClaimsIt()
    {
        Play(host =>
        {
            host.Run("open AlliancePackage/AlliancePackageMainDialog Dlg");
            host.Frames(3);
            host.Run("click Grid/PrefabComponent(Clone)");
            string popup = host.Dump("AlliancePackageSinglePopup(Clone)");
            // Splitting on the row name gives one more piece than there are rows, so this asks for
            // exactly one PrefabItem row.
            Assert.Equal(1, popup.Split("PrefabItem(Clone)").Length - 1);
            Assert.Contains("texture=item_speedup_5m", popup);
            host.Run("click ButtonConfirm");
            host.Frames(3);
            // Only the tapped gift, 9001, is claimed; the result popup then shows both counts of
            // its contents.
            Assert.Equal(new ArrayList { 9001L }, Sent("AllianceGift:claim").Single()["gift_ids"]);
            string result = host.Dump("AlliancePackageResultPopup(Clone)");
            Assert.Contains("count  text=\"2\"", result);
            Assert.Contains("count  text=\"1\"", result);
        });
    }

    [Fact]
    public void ClaimAllShowsThePageThenClaimsItAndShowsTheResult()
    {
        Play(host =>
        {
            host.Run("open AlliancePackage/AlliancePackageMainDialog Dlg");
            host.Frames(3);
            host.Run("click ButtonOneKey");
            Assert.Contains("LabelPackageName  text=\"Gold Gift\"", host.Dump("AlliancePackageOneKeyPopup(Clone)"));
            host.Run("click AlliancePackageOneKeyPopup(Clone)/ButtonConfirm");
            host.Frames(3);
            // Claim all sends both gifts of the page in one request and replaces the one-key popup
            // with the result popup.
            Assert.Equal(new ArrayList { 9001L, 9002L }, Sent("AllianceGift:claim").Single()["gift_ids"]);
            Assert.Null(Host.Find("AlliancePackageOneKeyPopup(Clone)"));
            Assert.NotNull(Host.Find("AlliancePackageResultPopup(Clone)"));
        });
    }

    [Fact]
    public void OfferTabOffersThePageSignedOrAnonymous()
    {
        Play(host =>
        {
            host.Run("open AlliancePackage/AlliancePackageMainDialog Dlg");
            host.Frames(3);
            // Switching to the second tab loads the sendable list once and relabels the one-key
            // button.
            host.Run("click TabButtonBar/buttons[1]");
            host.Frames(3);
            Assert.Single(Sent("AllianceGift:loadSendable"));
            Assert.Contains("LabelOneKey  text=\"OFFER ALL\"", host.Dump("AlliancePackageMainDialog(Clone)"));
            host.Run("click ButtonOneKey");
            host.Run("click AlliancePackageConfirmPopup(Clone)/ButtonAnonymous");
            host.Frames(3);
            Hashtable sent = Sent("AllianceGift:send").Single();
            Assert.Equal(new ArrayList { 9101L }, sent["gift_ids"]);
            // The anonymous button sends anonymous true along with the only sendable gift, 9101.
            Assert.Equal(true, sent["anonymous"]);
            Assert.Contains("text=\"Gift offered\"", host.Dump("toast"));
        });
    }

    [Fact]
    public void GloryInfoPopupListsTheHonourOfEachGift()
    {
        Play(host =>
        {
            host.Run("open AlliancePackage/AlliancePackageMainDialog Dlg");
            host.Frames(3);
            host.Run("click ButtonPackageInfo");
            string popup = host.Dump("AlliancePackageGloryInfoPopup(Clone)");
            // Each gift row and each daily row lists its honour value: offering an Iron Gift gives
            // 10, the daily chest 8.
            Assert.Contains("GridPackage\n    PrefabComponent(Clone)\n      desc  text=\"Offer an Iron Gift\"\n      value  text=\"10\"", popup);
            Assert.Contains("GridDaily\n    PrefabComponent(Clone)\n      desc  text=\"Daily chest\"\n      value  text=\"8\"", popup);
        });
    }

    [Fact]
    public void BanListSearchesBansAndUnbans()
    {
        Play(host =>
        {
            // Gives user 1002 a city at level 6, the level the banned row must show later.
            Apply("{\"data\": {\"city\": [{\"city_id\": 2002, \"uid\": 1002, \"level\": 6}]}}");
            host.Run("open Alliance/AllianceBlockListDlg Dlg");
            AllianceBlockListDlg dlg = UIManager.inst.GetDlg<AllianceBlockListDlg>("Alliance/AllianceBlockListDlg");
            // Two letters leave the search button disabled; the third enables it, and the search
            // posts the typed text as "context".
            host.Run("input mSearchInput Be");
            Assert.Contains("mSearchButton  disabled", host.Dump("AllianceBlockListDlg(Clone)"));
            host.Run("input mSearchInput Ber");
            host.Run("click mSearchButton");
            host.Frames(3);
            Assert.Equal("Ber", Sent("Alliance:searchUserByAlliance").Single()["context"]);
            AllianceBlockUnblockItem[] found = dlg.mMembersSearchPage.mTable.GetComponentsInChildren<AllianceBlockUnblockItem>();
            Assert.Equal(new[] { "Bertrand", "Berta" }, found.Select(r => r.mName.text));
            Assert.DoesNotContain("mNoDataLabel", host.Dump("AllianceBlockListDlg(Clone)"));
            // Banning the first result posts "ban" for 1004; the ban list tab then holds only
            // Ansgar (1002), the member Play added with status -1, and unbanning him posts "unban
            // 1002".
            host.Run("click mSearchItemPrefab(Clone)/mBlockBtn");
            host.Frames(3);
            host.Run("click mTabs/tabs[1]");
            AllianceBlockUnblockItem banned = dlg.mMemberBlockListPage.mTable.GetComponentsInChildren<AllianceBlockUnblockItem>().Single();
            Assert.Equal("Ansgar", banned.mName.text);
            Assert.Equal("6", banned.mLevel.text);
            Assert.DoesNotContain("mSearchItemPrefab", host.Dump("AllianceBlockListDlg(Clone)"));
            host.Run("click mBlockedMemberItemPrefab(Clone)/mUnblockBtn");
            host.Frames(3);
            Assert.Equal(new[] { "ban 1004", "unban 1002" }, Sent("Alliance:banByAdmin").Select(p => p["operate"] + " " + p["banned_uid"]));
            // The back button closes the dialog itself.
            host.Run("click AllianceBlockListDlg(Clone)/backButton");
            Assert.Null(Host.Find("AllianceBlockListDlg(Clone)"));
        });
    }

    [Fact]
    public void RecommendationTipShowsOneAllianceAMinuteAfterStartAndHidesOnJoining()
    {
        Play(host =>
        {
            AllianceActiveRecommendation recommendation = Host.Find("allianceActiveRecommendation").GetComponent<AllianceActiveRecommendation>();
            // Boot already waited five seconds; after 50 more nothing has been asked, and 12 more
            // pass the one-minute mark, so exactly one recommendation request goes out, with
            // language "en".
            host.Wait(50f);
            Assert.Empty(Sent("Alliance:recommendOneAlliance"));
            host.Wait(12f);
            Assert.Equal("en", Sent("Alliance:recommendOneAlliance").Single()["lang"]);
            Assert.True(recommendation.m_Tip.gameObject.activeSelf);
            Assert.Equal("Northern Watch", recommendation.m_Tip.mName.text);
            // Joining alliance 55 hides the tip straight away, with no frame in between.
            Apply("{\"data\": {\"user\": [{\"uid\": 1001, \"alliance_id\": 55}]}}");
            Assert.False(recommendation.m_Tip.gameObject.activeSelf);
        }, false);
    }

    [Fact]
    public void ResourceRequestSendsTheChosenAmount()
    {
        Play(host =>
        {
            bool answered = false;
            // The callback records the answer it gets, which must be true after the send.
            ResourceRequestPopup popup = (ResourceRequestPopup)UIManager.inst.OpenPopup("Alliance/ResourceRequestPopup", new ResourceRequestPopup.Parameter { scourceType = "food", RequestCallbackEvent = (ret, data) => answered = ret });
            // Half the slider, for food, must be sent as 25000.
            popup.progressBar.slider.value = 0.5f;
            Assert.Contains("Request Resources", host.Dump("ResourceRequestPopup(Clone)"));
            host.Run("click ResourceRequestPopup(Clone)/sendBtn");
            host.Frames(3);
            Hashtable sent = Sent("Alliance:askForTradeHelp").Single();
            Assert.Equal("food", sent["class"]);
            Assert.Equal(25000L, sent["amount"]);
            Assert.True(answered);
            Assert.Null(Host.Find("ResourceRequestPopup(Clone)"));
        });
    }

    [Fact]
    public void GoodsRequestPageRequestsAndCancelsAnItem()
    {
        Play(host =>
        {
            RequestPageRender page = Row<RequestPageRender>("Alliance/RequestPageRender");
            page.progressBar.valueLabel = page.inputLable;
            MutualAidMemberData member = new MutualAidMemberData { memberData = new AllianceMemberData { uid = 1001 } };
            // Group 1 with request weight 100 lists two goods, the same two rows the trade
            // assistance table holds for group 1 in the config test.
            page.ShowContent(new TradeAssistanceGroupInfo { internalId = 1, requestWeight = 100 }, member);
            host.Frames(1);
            Assert.Equal(2, page.table.GetComponentsInChildren<GoodsItemRender>().Length);
            host.Run("click table/goodsTemplate(Clone)");
            // A full slider after picking the first good sends item 3001 with 10 pieces.
            page.progressBar.slider.value = 1f;
            host.Run("click RequestPageRender(Clone)/sendBtn");
            host.Frames(3);
            Hashtable sent = Sent("Alliance:requestMarketPlace").Single();
            Assert.Equal(3001L, sent["item_id"]);
            Assert.Equal(10L, sent["item_num"]);
            // A market_place row with status 1 for this member and group marks the member as
            // having sent a request.
            Apply("{\"data\": {\"market_place\": [{\"uid\": 1001, \"group_id\": 1, \"item_id\": 3001, \"item_num\": 10, \"request_weight\": 100, \"status\": 1}]}}");
            Assert.True(member.hasSendRequest);
            host.Run("click RequestPageRender(Clone)/cancelBtn");
            // Cancelling asks for confirmation; yesButton then sends the cancel for item 3001.
            host.Run("click yesButton");
            host.Frames(3);
            Assert.Equal(3001L, Sent("Alliance:cancelMarketPlaceRequest").Single()["item_id"]);
        });
    }

    [Fact]
    public void GoodsRequestPageOpensWithARequestOfAnItemItDoesNotList()
    {
        Play(host =>
        {
            RequestPageRender page = Row<RequestPageRender>("Alliance/RequestPageRender");
            MarketPlaceData asked = new MarketPlaceData { DataKey = new MarketPlaceDataKey { Uid = 1001, GroupId = 1 }, ItemId = 9999, ItemNum = 1, IsRequesting = true };
            // A request for item 9999, which group 1 does not list, must not add a row: the table
            // still holds only the two listed goods.
            page.ShowContent(new TradeAssistanceGroupInfo { internalId = 1, requestWeight = 100 }, new MutualAidMemberData { memberData = new AllianceMemberData { uid = 1001 }, memberGoods = new List<MarketPlaceData> { asked } });
            Assert.Equal(2, page.table.GetComponentsInChildren<GoodsItemRender>().Length);
        });
    }

    [Fact]
    public void GoodsRequestPageOpensOnTheItemBeingRequested()
    {
        Play(host =>
        {
            RequestPageRender page = Row<RequestPageRender>("Alliance/RequestPageRender");
            MarketPlaceDataKey key = new MarketPlaceDataKey { Uid = 1001, GroupId = 1 };
            // Item 3002 comes first, but 3001 is the one being requested, so the right-hand name
            // must be 3001's.
            List<MarketPlaceData> goods = new List<MarketPlaceData> { new MarketPlaceData { DataKey = key, ItemId = 3002, ItemNum = 1 }, new MarketPlaceData { DataKey = key, ItemId = 3001, ItemNum = 4, IsRequesting = true } };
            page.ShowContent(new TradeAssistanceGroupInfo { internalId = 1, requestWeight = 100 }, new MutualAidMemberData { memberData = new AllianceMemberData { uid = 1001 }, memberGoods = goods });
            Assert.Equal(ConfigManager.inst.DB_Items.GetItem(3001).LocName, page.itemNameRight.text);
        });
    }

    [Fact]
    public void ApplicantRowShowsTheApplicantAndAccepts()
    {
        Play(host =>
        {
            Apply("{\"data\": {\"city\": [{\"city_id\": 2002, \"uid\": 1002, \"level\": 6}]}}");
            AllianceApplicantsPanel row = Row<AllianceApplicantsPanel>("Alliance/AllianceApplicantsPanel");
            bool accepted = false;
            row.onAccept = () => accepted = true;
            // Name and power come from the user row Play added for 1002, the level from the city
            // row applied above.
            row.SetDetails(new AllianceInvitedApplyData { uid = 1002 });
            Assert.Equal(new[] { "Ansgar", "900", "6" }, new[] { row.mName.text, row.mPower.text, row.mLevel.text });
            host.Run("click AllianceApplicantsPanel(Clone)/acceptBtn");
            host.Frames(3);
            Assert.Equal(1002L, Sent("Alliance:acceptApplication").Single()["uid"]);
            Assert.True(accepted);
            // Deny and profile still work on the same row after accept; the profile dialog repeats
            // name, power and level.
            host.Run("click AllianceApplicantsPanel(Clone)/denyBtn");
            Assert.Equal(1002L, Sent("Alliance:denyApplication").Single()["uid"]);
            host.Run("click AllianceApplicantsPanel(Clone)/profileBtn");
            Assert.Contains("mName  text=\"Ansgar\"\n  mPower  text=\"900\"\n  mLevel  text=\"6\"", host.Dump("PlayerProfileDlgDetail(Clone)"));
        });
    }

    [Fact]
    public void EmbassyRowShowsTheReinforcingMarch()
    {
        Play(host =>
        {
            // Troops of 100 and 50 give the total of 150 on the row, and the dragon gives level
            // 12.
            Apply("{\"data\": {\"march\": [{\"march_id\": 501, \"owner_uid\": 1002, \"type\": \"reinforce\", \"state\": \"reinforcing\", \"troops\": {\"infantry_t1\": 100, \"cavalry_t1\": 50}, \"dragon\": {\"dragon_id\": 7, \"level\": 12}}]}}");
            EmbassySlotBar row = Row<EmbassySlotBar>("Alliance/EmbassySlotBar");
            host.Frames(1);
            // Slot 2 with march 501; the row reads the march applied above.
            row.Setup(2, 501);
            string screen = host.Dump("EmbassySlotBar(Clone)");
            Assert.Contains("playerName  text=\"Ansgar\"", screen);
            Assert.Contains("troopCount  text=\"150\"", screen);
            Assert.Contains("troopName  text=\"Cavalry\"\n      troopCount  text=\"50\"", screen);
            Assert.Contains("troopName  text=\"Infantry\"\n      troopCount  text=\"100\"", screen);
            Assert.Contains("dragonLevel  text=\"12\"", screen);
            bool expanded = false;
            long home = 0;
            // Expanding passes true to its callback, and sending troops home passes the march
            // owner's uid, 1002.
            row.onExpandMarkClick = e => expanded = e;
            row.onSendTroopsHomeClick = uid => home = uid;
            host.Run("click EmbassySlotBar(Clone)/BT_SlotExpend");
            host.Run("click EmbassySlotBar(Clone)/BT_SendTroopsHome");
            Assert.True(expanded);
            Assert.Equal(1002L, home);
        });
    }

    [Fact]
    public void EmbassyRowShowsOnlyTheTroopsItHasConfigFor()
    {
        Play(host =>
        {
            // March 503 has 10 infantry_t1 and 5 dragoon_t9; only infantry has config, so after
            // the second Setup a single slot showing 10 remains and nothing from march 501 is left
            // behind.
            Apply("{\"data\": {\"march\": [{\"march_id\": 501, \"owner_uid\": 1002, \"troops\": {\"infantry_t1\": 100, \"cavalry_t1\": 50}}, {\"march_id\": 503, \"owner_uid\": 1003, \"troops\": {\"infantry_t1\": 10, \"dragoon_t9\": 5}}]}}");
            EmbassySlotBar row = Row<EmbassySlotBar>("Alliance/EmbassySlotBar");
            host.Frames(1);
            row.Setup(1, 501);
            row.Setup(2, 503);
            Assert.Equal(new[] { "10" }, row.GetComponentsInChildren<EmbassySlotBarDetail>().Where(d => d.name.StartsWith("slot_")).Select(d => d.transform.Find("troopCount").GetComponent<UILabel>().text));
        });
    }

    [Fact]
    public void DefenceRowShowsTheMarchTimeLeft()
    {
        Play(host =>
        {
            // Reply time 1765000000 and end time 1765000100 leave 100 seconds, shown as 00:01:40;
            // 30 and 20 troops give 50.
            Apply("{\"time\": 1765000000, \"data\": {\"march\": [{\"march_id\": 502, \"owner_uid\": 1002, \"type\": \"reinforce\", \"state\": \"marching\", \"start_time\": 1764999900, \"end_time\": 1765000100, \"troops\": {\"infantry_t1\": 30, \"cavalry_t1\": 20}}]}}");
            DefenseSlotBar row = Row<DefenseSlotBar>("Alliance/DefenseSlotBar");
            host.Frames(1);
            row.Setup(0, 502);
            string screen = host.Dump("DefenseSlotBar(Clone)");
            Assert.Contains("playerName  text=\"Ansgar\"", screen);
            Assert.Contains("troopsCount  text=\"50\"", screen);
            // The troop detail entries dump as 100 and 101, cavalry first.
            Assert.Contains("100\n      troopName  text=\"Cavalry\"\n      troopCount  text=\"20\"\n    101\n      troopName  text=\"Infantry\"", screen);
            Assert.Contains("marchTimeLeftText  text=\"00:01:40\"", screen);
            host.Run("click DefenseSlotBar(Clone)/BT_SlotExpend");
            Assert.True(row.detailExpended);
        });
    }

    [Fact]
    public void SendItemMemberAndFundRowsShowTheirData()
    {
        Play(host =>
        {
            SendItemRender send = Row<SendItemRender>("Alliance/SendItemRender");
            // 5 items with 2 received show a count of 3.
            send.SetData(new MarketPlaceData { ItemId = 3001, ItemNum = 5, ReceiveNum = 2 });
            SendItemRender picked = null;
            send.ItemSelectEvent = r => picked = r;
            host.Run("click SendItemRender(Clone)/button");
            Assert.Same(send, picked);
            AllianceMemberItemRender member = Row<AllianceMemberItemRender>("Alliance/AllianceMemberItemRender");
            // Title 7 must be shown as R5, next to the name and score; the fund row shows the 12
            // it is fed.
            member.FeedData(new AllianceMemberItemData { title = 7, name = "Ansgar", score = 40 }, false);
            AllianceFundRender fund = Row<AllianceFundRender>("Alliance/AllianceFundRender");
            fund.FeedData(12);
            Assert.Equal("3", send.iconRender.icon.count.text);
            Assert.Equal(new[] { "R5", "Ansgar", "40", "12" }, new[] { member.memberTitle.text, member.memberName.text, member.memberScore.text, fund.fundCount.text });
        });
    }

    [Fact]
    public void PagingStaysWithinThePagesAndTabsSwitchTheList()
    {
        Play(host =>
        {
            host.Run("open AlliancePackage/AlliancePackageMainDialog Dlg");
            host.Frames(3);
            // NextPage and PrevPage stop at the last and first page: with two pages, two steps
            // forward both give 2 and two steps back both give 1.
            Assert.Equal(2, AlliancePackageManager.Instance.NextPage());
            Assert.Equal(2, AlliancePackageManager.Instance.NextPage());
            Assert.Equal(1, AlliancePackageManager.Instance.PrevPage());
            Assert.Equal(1, AlliancePackageManager.Instance.PrevPage());
            // The second tab disables its own button and lists the one sendable gift on the
            // trading flag background; going back to the first tab loads the claimable list a
            // second time.
            host.Run("click TabButtonBar/buttons[1]");
            host.Frames(3);
            string screen = host.Dump("AlliancePackageMainDialog(Clone)");
            Assert.Contains("buttons[1]  disabled", screen);
            Assert.Single(AlliancePackageManager.Instance.PackageDataList);
            Assert.Contains("SpriteBackground  sprite=trading_store_flag", screen);
            host.Run("click TabButtonBar/buttons[0]");
            host.Frames(3);
            Assert.Equal(2, Sent("AllianceGift:loadClaimable").Count);
            Assert.Contains("LabelOneKey  text=\"CLAIM ALL\"", host.Dump("AlliancePackageMainDialog(Clone)"));
        });
    }

    [Fact]
    public void AFailedPageLoadDoesNotStopLaterLoads()
    {
        Play(host =>
        {
            // A failed reply, ok 0, to the claimable load must not block the sendable load asked
            // for next.
            Reply("AllianceGift:loadClaimable", "{\"ok\": 0}");
            host.Run("open AlliancePackage/AlliancePackageMainDialog Dlg");
            host.Frames(3);
            host.Run("click TabButtonBar/buttons[1]");
            host.Frames(3);
            Assert.Single(Sent("AllianceGift:loadSendable"));
        });
    }

    [Fact]
    public void ATabTappedOrTheDialogShownAgainWhileAPageLoadsLoadsItsOwnList()
    {
        Play(host =>
        {
            host.Run("open AlliancePackage/AlliancePackageMainDialog Dlg");
            // UICamera.Notify delivers both clicks before any frame passes, so both taps land
            // while the first claimable load is still outstanding; the list that ends up shown
            // must be the claimable one with its two tiles.
            UICamera.Notify(Host.Find("TabButtonBar/buttons[1]"), "OnClick", null);
            UICamera.Notify(Host.Find("TabButtonBar/buttons[0]"), "OnClick", null);
            host.Frames(3);
            Assert.Equal(2, Sent("AllianceGift:loadClaimable").Count);
            Assert.Equal(2, Host.Find("ScrollView/Grid").GetComponentsInChildren<AlliancePackageComponent>().Length);
            // A tap on the second tab, then covering the dialog with the ban list and going back
            // before a frame passes, must still end on the claimable list: a third claimable load
            // and two tiles.
            UICamera.Notify(Host.Find("TabButtonBar/buttons[1]"), "OnClick", null);
            host.Run("open Alliance/AllianceBlockListDlg Dlg");
            host.Run("click AllianceBlockListDlg(Clone)/backButton");
            host.Frames(3);
            Assert.Equal(3, Sent("AllianceGift:loadClaimable").Count);
            Assert.Equal(2, Host.Find("ScrollView/Grid").GetComponentsInChildren<AlliancePackageComponent>().Length);
        });
    }

    [Fact]
    public void HonourBarShowsTheProgressTowardsTheNextTier()
    {
        Play(host =>
        {
            host.Run("open AlliancePackage/AlliancePackageMainDialog Dlg");
            host.Frames(3);
            // The honour reward tiers need 100 and 300 points.
            Assert.Equal(new long[] { 100, 300 }, ConfigManager.inst.DB_AlliancePackageHonorReward.GetAllInfo().Select(i => i.RequireHonorPoint));
            // The bar measures against the next tier not yet reached: 150 of 300 is 50%, 290 of
            // 300 is 96.7%, shown as 97%, and 50 of 100 is 50%.
            Assert.Equal(new[] { "50%", "150/300" }, Honour(150));
            Assert.Equal(new[] { "97%", "290/300" }, Honour(290));
            Assert.Equal(new[] { "50%", "50/100" }, Honour(50));
            // Read with the honour still at 50 from the last Honour call.
            Assert.Equal(301, AlliancePackageManager.Instance.GetInfoByCurrentHonor().AlliancePackageID);
        });
    }

    /// <summary>
    /// Applies the honour to alliance 55 and reads the slider and progress labels of the gift
    /// dialog, which must already be open.
    /// </summary>
    static string[] Honour(long honor)
    {
        Apply("{\"data\": {\"alliance\": [{\"alliance_id\": 55, \"honor\": " + honor + "}]}}");
        AlliancePackageMainDialog dialog = UIManager.inst.GetDlg<AlliancePackageMainDialog>("AlliancePackage/AlliancePackageMainDialog");
        return new[] { dialog.LabelSlider.text, dialog.LabelProgress.text };
    }

    [Fact]
    public void AnExpiredGiftHidesItselfAndThePageReloads()
    {
        Play(host =>
        {
            host.Run("open AlliancePackage/AlliancePackageMainDialog Dlg");
            host.Frames(3);
            AlliancePackageComponent[] tiles = Host.Find("ScrollView/Grid").GetComponentsInChildren<AlliancePackageComponent>();
            // The tile with two hours left shows green, the one with twenty minutes red.
            Assert.Equal(new[] { ColorConstant.Green, ColorConstant.Red }, tiles.Select(c => c.LabelLeftTime.color));
            // Expiring the second gift now and ticking its tile hides it at once; a little over a
            // second later the page has been asked for again.
            AlliancePackageManager.Instance.PackageDataList[1].Expire = NetServerTime.inst.ServerTimestamp;
            tiles[1].Tick();
            Assert.False(tiles[1].gameObject.activeSelf);
            host.Wait(1.1f);
            Assert.Equal(2, Sent("AllianceGift:loadClaimable").Count);
        });
    }

    [Fact]
    public void OneKeyPopupClaimsTheGiftsItShows()
    {
        Play(host =>
        {
            host.Run("open AlliancePackage/AlliancePackageMainDialog Dlg");
            host.Frames(3);
            host.Run("click ButtonOneKey");
            // The reply for page 2 is changed and loaded while the one-key popup is open; the
            // confirm must still send only the two gifts the popup was showing, not 9003.
            Reply("AllianceGift:loadClaimable", "{\"ok\": 1, \"payload\": {\"page\": 2, \"pageTotal\": 2, \"items\": [{\"gift_id\": 9003, \"gift_config_id\": 101, \"expire\": 1765090000}]}}");
            AlliancePackageManager.Instance.RequestLoadCanClaim(2);
            host.Frames(3);
            host.Run("click AlliancePackageOneKeyPopup(Clone)/ButtonConfirm");
            host.Frames(3);
            Assert.Equal(new ArrayList { 9001L, 9002L }, Sent("AllianceGift:claim").Single()["gift_ids"]);
        });
    }

    [Fact]
    public void EachAllianceConfigTableBuildsFromItsFileAndAnswersItsLookups()
    {
        Play(host =>
        {
            ConfigManager c = ConfigManager.inst;
            Assert.Equal("alliance_gift_iron", c.DB_AlliancePackage.GetInfo(101).Name);
            Assert.Equal(50, c.DB_AlliancePackage.GetInfo("gift_gold").HonorPoint);
            Assert.Equal(new[] { "daily_chest", "daily_login" }, c.DB_AlliancePackage.GetAllDailyInfo().Select(i => i.ID));
            Assert.Equal(new[] { "gift_iron", "gift_gold" }, c.DB_AlliancePackage.GetAllPackageInfo().Select(i => i.ID));
            Assert.Equal(100, c.DB_AlliancePackageHonorReward.GetInfo("honor_1").RequireHonorPoint);
            Assert.Equal(11, c.DB_AllianceActivityMainSub.GetData("sub_gather").internalId);
            Assert.Equal("req_gather", c.DB_AllianceActivityRequirement.GetRequireByActivityMainID(11).Single().ID);
            // Activity 12 has no requirement rows and gives an empty list rather than null.
            Assert.Empty(c.DB_AllianceActivityRequirement.GetRequireByActivityMainID(12));
            Assert.Equal(31, c.DB_AllianceActivityReward.GetDataByID("reward_gather_1").internalId);
            Assert.Equal(11, c.DB_AllianceActivityReward.GetDataByMainInternalID(11).ActivityMainSubInfo_ID);
            Assert.Equal("reward_gather_2", c.DB_AllianceActivityReward.GetCurrentStepReward(11, 2).ID);
            Assert.Equal("rank_2", c.DB_AllianceActivityRankReward.GetRewardInfo(1, 5).ID);
            Assert.Equal(3002, c.DB_AllianceActivityChest.GetDataByAllianceLevel(1).ChestId);
            Assert.Equal(new[] { "smelt_a", "smelt_b" }, c.DB_AllianceHeroHallSmelter.GetInfoList().Select(i => i.id));
            Assert.Equal(new long[] { 2, 1 }, c.DB_AllianceHeroHallSmelter.GetSmelterCategoryIdList());
            Assert.Equal("smelt_a", c.DB_AllianceHeroHallSmelter.GetByItemId(3001).id);
            Assert.Equal(3002, c.DB_AlliancePersonalChest.GetData(71).chestId);
            Assert.Equal("shop_a", c.DB_AllianceShop.GetAllianceShopInfoByIndex(0).ID);
            Assert.Equal(new[] { 1, 5 }, new[] { c.DB_RallySlot.GetItemRequireCount(1), c.DB_RallySlot.GetItemRequireCount(100) });
            // Rows with zero chance are filtered out by the test, leaving item 3001 for drop group
            // 501.
            Assert.Equal(new long[] { 3001 }, c.DB_DropMain.GetDropMainDataListByDropGroupId(501).Where(d => d.Chance > 0).Select(d => d.ItemId));
            // Clearing the returned list leaves the count at 2, so GetByGroupId hands out a list
            // the caller can change without touching the table.
            c.DB_TradeAssistanceMain.GetByGroupId(1).Clear();
            Assert.Equal(2, c.DB_TradeAssistanceMain.GetByGroupId(1).Count);
        });
    }

    [Fact]
    public void GiftTablesListTheConfigOfTheLatestStart()
    {
        // c is taken once, before either Play, and read in both, so the second boot's tables must
        // replace the first's in the same ConfigManager.
        ConfigManager c = ConfigManager.inst;
        // Unedited data has two daily entries, two gifts and two honour tiers.
        Play(host => Assert.Equal(new[] { 2, 2, 2 }, new[] { c.DB_AlliancePackage.GetAllDailyInfo().Count, c.DB_AlliancePackage.GetAllPackageInfo().Count, c.DB_AlliancePackageHonorReward.GetAllInfo().Count }));
        Play(host =>
        {
            // With the rows dropped below, one entry of each kind is left.
            Assert.Equal(new[] { "daily_chest" }, c.DB_AlliancePackage.GetAllDailyInfo().Select(i => i.ID));
            Assert.Equal(new[] { "gift_iron" }, c.DB_AlliancePackage.GetAllPackageInfo().Select(i => i.ID));
            Assert.Equal(new long[] { 100 }, c.DB_AlliancePackageHonorReward.GetAllInfo().Select(i => i.RequireHonorPoint));
        }, true, data =>
        {
            // Each array names a config file and then the top-level keys to drop from it: rows 102
            // and 202 of the gift table and row 2 of the honour table; each file is written back
            // as JSON before boot.
            foreach (string[] drop in new[] { new[] { "alliance_package.json", "102", "202" }, new[] { "alliance_package_honor_reward.json", "2" } })
            {
                string file = Path.Combine(data, "config", drop[0]);
                Hashtable table = (Hashtable)Utils.Json2Object(File.ReadAllText(file), true);
                foreach (string row in drop.Skip(1))
                {
                    table.Remove(row);
                }
                File.WriteAllText(file, Utils.Object2Json(table));
            }
        });
    }

    [Fact]
    public void ResourceRequestIsCappedAtTheConfiguredMaximumOfItsResource()
    {
        Play(host =>
        {
            // Each case gives the resource, the amount a full slider sends and the total label:
            // wood is capped at 40000, shown as /40K, and silver at 10000, shown as /10K.
            foreach (string[] cap in new[] { new[] { "wood", "40000", "/40K" }, new[] { "silver", "10000", "/10K" } })
            {
                ResourceRequestPopup popup = (ResourceRequestPopup)UIManager.inst.OpenPopup("Alliance/ResourceRequestPopup", new ResourceRequestPopup.Parameter { scourceType = cap[0] });
                popup.progressBar.slider.value = 1f;
                Assert.Equal(cap[2], popup.totalCount.text);
                host.Run("click ResourceRequestPopup(Clone)/sendBtn");
                host.Frames(3);
                Assert.Equal(long.Parse(cap[1]), Sent("Alliance:askForTradeHelp").Last()["amount"]);
                // The popup is closed so the next case opens a fresh one and finds it under the
                // same name.
                host.Run("click ResourceRequestPopup(Clone)/closeButton");
            }
        });
    }

    [Fact]
    public void EachGiftPopupClosesOnItsCloseButton()
    {
        Play(host =>
        {
            host.Run("open AlliancePackage/AlliancePackageMainDialog Dlg");
            host.Frames(3);
            // Each step lists the taps that open a popup and ends with that popup's name; the
            // result popup needs a gift tapped and confirmed, and the confirm popup needs the
            // offer tab and the one-key button.
            string[][] steps = { new[] { "ButtonOneKey", "AlliancePackageOneKeyPopup" }, new[] { "ButtonPackageInfo", "AlliancePackageGloryInfoPopup" }, new[] { "Grid/PrefabComponent(Clone)", "AlliancePackageSinglePopup" }, new[] { "Grid/PrefabComponent(Clone)", "ButtonConfirm", "AlliancePackageResultPopup" }, new[] { "TabButtonBar/buttons[1]", "ButtonOneKey", "AlliancePackageConfirmPopup" } };
            foreach (string[] step in steps)
            {
                foreach (string tap in step.Take(step.Length - 1))
                {
                    host.Run("click " + tap);
                    host.Frames(3);
                }
                // Run's answer starts with "clicked" when the close button was hit, and the popup
                // must then be gone.
                Assert.StartsWith("clicked", host.Run("click " + step.Last() + "(Clone)/closeButton"));
                Assert.Null(Host.Find(step.Last() + "(Clone)"));
            }
        });
    }

    [Fact]
    public void GiftDialogOnTheReadmeDataNamesTheSendersAndOpensTheClaim()
    {
        Play(host =>
        {
            host.Run("open AlliancePackage/AlliancePackageMainDialog Dlg");
            // As a non-member the init reply has none of the user rows Play adds, yet the sender
            // must still be named Ansgar and the claim popup must open.
            Assert.Contains("LabelPlayerName  text=\"Ansgar\"", host.Dump("AlliancePackageMainDialog(Clone)"));
            host.Run("click Grid/PrefabComponent(Clone)");
            Assert.Contains("LabelTitle  text=\"Claim Gift\"", host.Dump("AlliancePackageSinglePopup(Clone)"));
        }, false);
    }
}
