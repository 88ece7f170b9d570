/*
 * Runs a two-tab alliance dialog. The first tab searches users through the server and offers a
 * block button per result; the second lists alliance members whose status is -1, each with an
 * unblock button. Rows are cloned from inspector prefabs, kept in each page's result list, and
 * destroyed before every rebuild. Block and unblock call the same server action with operate set
 * to ban or unban, and only a successful unblock rebuilds the blocked list. Tab events are wired
 * in OnOpen and removed in OnClose.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using DB;
using UI;

public class AllianceBlockListDlg : Dialog
{
    /// <summary>
    /// Inspector references for the search tab; mSearchResultList holds the rows created for the
    /// current results.
    /// </summary>
    [System.Serializable]
    public class MembersSearchPage
    {
        public GameObject mSearchItemPrefab;
        public UIInput mSearchInput;
        public GameObject mNoDataItemPrefab;
        public UILabel mNoDataLabel;

        public UIScrollView mScrollView;
        public UITable mTable;

        public UIButton mSearchButton;

        [HideInInspector]
        public List<GameObject> mSearchResultList = new List<GameObject>();
    }

    /// <summary>
    /// Inspector references for the blocked tab; its mSearchResultList holds the blocked-member
    /// rows.
    /// </summary>
    [System.Serializable]
    public class BlockListPage
    {
        public GameObject mBlockedMemberItemPrefab;
        public GameObject mNoDataItemPrefab;

        public UIScrollView mScrollView;
        public UITable mTable;

        [HideInInspector]
        public List<GameObject> mSearchResultList = new List<GameObject>();
    }

    public PageTabsMonitor mTabs;

    public GameObject mSearchPage;
    public GameObject mBlockPage;

    public MembersSearchPage mMembersSearchPage = new MembersSearchPage();
    public BlockListPage mMemberBlockListPage = new BlockListPage();

    public void OnBack()
    {
        OnCancel();
    }

    public void OnCancel()
    {
        UIManager.inst.BackToPreDlg(null, null);
    }

    void OnTabPressed(int index)
    {
        // Index 0 is the search tab and 1 the blocked tab; other indexes are ignored.
        switch (index)
        {
			case 0:
                OnSearchMembersTabPressed();
                break;
			case 1:
                OnBlockedMembersTabPressed();
                break;
            default:
                break;
        }
    }

    void OnSearchMembersTabPressed()
    {
        mSearchPage.SetActive(true);
        mBlockPage.SetActive(false);
    }

    void ClearSearchList()
    {
        //Destroy any previous created result belong on the list
        foreach (var item in mMembersSearchPage.mSearchResultList)
        {
            // Destroy only takes effect at frame end, so detaching the row first keeps it out of
            // the table's next Reposition.
            item.transform.parent = null;
            Destroy(item);
        }
        mMembersSearchPage.mSearchResultList.Clear();
    }

    public void OnSearchInputChanged()
    {
        var str = mMembersSearchPage.mSearchInput.value;
        // A search needs at least three characters: "ab" leaves the button disabled, "abc" enables
        // it.
        mMembersSearchPage.mSearchButton.isEnabled = str.Length >= 3;
    }

    public void OnSearch()
    {
        // Old rows are removed before the request, so a failed or empty reply leaves an empty
        // list.
        ClearSearchList();

        string keyword = mMembersSearchPage.mSearchInput.value;
        Hashtable postData = new Hashtable();
        postData["context"] = keyword;
        postData["type"] = "banned";

        MessageHub.inst.GetPortByAction("Alliance:searchUserByAlliance").SendRequest(postData, AllianceMemberListCallback, true);
    }

    private void AllianceMemberListCallback(bool ret, object data)
    {
        Hashtable ht = data as Hashtable;

        // A reply without a res list leaves the page as it is, including the no-data item.
        if (ht == null || !ht.ContainsKey("res"))
            return;

        ArrayList results = ht["res"] as ArrayList;
        if (results == null)
            return;

        foreach (Hashtable item in results)
        {
            AllianceBlockUnblockItem memberItem = Utils.DuplicateGOB(mMembersSearchPage.mSearchItemPrefab).GetComponent<AllianceBlockUnblockItem>();
            mMembersSearchPage.mSearchResultList.Add(memberItem.gameObject);
            memberItem.gameObject.SetActive(true);
            memberItem.onBlockBtnPressed += OnBlockMemberPressed;

            // Each field keeps its default when the row lacks the key: id 0, empty name, power 0,
            // level 1, portrait 0, title 0.
            long memberID = 0;
            DatabaseTools.UpdateData(item, "uid", ref memberID);

            string memberName = string.Empty;
            DatabaseTools.UpdateData(item, "name", ref memberName);

            long memberPower = 0;
            DatabaseTools.UpdateData(item, "power", ref memberPower);

            long memberLevel = 1;
            DatabaseTools.UpdateData(item, "level", ref memberLevel);

            long memberPortrait = 0;
            DatabaseTools.UpdateData(item, "portrait", ref memberPortrait);
            long lordTitleId = 0;
            DatabaseTools.UpdateData(item, "lord_title", ref lordTitleId);

            memberItem.SetDetails(memberID, memberName, memberPortrait, memberPower, memberLevel, string.Empty, lordTitleId);
        }

        //Table
        mMembersSearchPage.mTable.Reposition();

        //Scroll View
        mMembersSearchPage.mScrollView.ResetPosition();
        // The no-data item shows only for an empty result list.
        mMembersSearchPage.mNoDataItemPrefab.SetActive(results.Count == 0);
        mMembersSearchPage.mNoDataLabel.text = "Nobody matches your search";
    }

    void OnBlockMemberPressed(long memberID)
    {
        Hashtable ht = new Hashtable();
        ht.Add("alliance_id", PlayerData.inst.allianceId);
        ht.Add("banned_uid", memberID);
        ht.Add("operate", "ban");
        // OnBanCallback changes nothing on either page; the blocked tab picks up bans only when it
        // is rebuilt.
        MessageHub.inst.GetPortByAction("Alliance:banByAdmin").SendRequest(ht, OnBanCallback, true);
    }

    void OnBanCallback(bool ret, object data)
    {
        if (!ret)
        {
            return;
        }
    }

    public void OnBlockedMembersTabPressed()
    {
        mSearchPage.SetActive(false);
        mBlockPage.SetActive(true);
        RefreshBlockedMembersList();
    }

    void RefreshBlockedMembersList()
    {
        //remove any list
        foreach (var item in mMemberBlockListPage.mSearchResultList)
        {
            item.transform.parent = null;
            Destroy(item);
        }
        mMemberBlockListPage.mSearchResultList.Clear();

        int count = 0;
        AllianceData allianceData = DBManager.inst.DB_Alliance.Get(PlayerData.inst.allianceId);
        // Blocked members come from the cached alliance data, with status -1 marking a blocked
        // entry; each one is expected to have user and city records.
        foreach (var member in allianceData.members.datas.Values)
        {
            if (member.status == -1)
            {
                AllianceBlockUnblockItem blockedMemberItem = Utils.DuplicateGOB(mMemberBlockListPage.mBlockedMemberItemPrefab).GetComponent<AllianceBlockUnblockItem>();
                mMemberBlockListPage.mSearchResultList.Add(blockedMemberItem.gameObject);
                blockedMemberItem.gameObject.SetActive(true);
                blockedMemberItem.onUnblockBtnPressed += OnUnblockMemberPressed;

                long memberId = member.uid;
                UserData userdata = DBManager.inst.DB_User.Get(memberId);
                CityData citydata = DBManager.inst.DB_City.GetByUid(memberId);
                string playerName = userdata.userName;
                long power = userdata.power;
                long level = citydata.level;
                long portrait = userdata.portrait;

                blockedMemberItem.SetDetails(memberId, playerName, portrait, power, level, userdata.Icon, userdata.LordTitle);

                // count tracks the created rows so the no-data item shows when none match.
                ++count;
            }
        }

        //Table
        mMemberBlockListPage.mTable.Reposition();

        //Scroll View
        mMemberBlockListPage.mScrollView.ResetPosition();
        mMemberBlockListPage.mNoDataItemPrefab.SetActive(count == 0);
    }

    void OnUnblockMemberPressed(long memberID)
    {
        Hashtable ht = new Hashtable();
        ht.Add("alliance_id", PlayerData.inst.allianceId);
        ht.Add("banned_uid", memberID);
        ht.Add("operate", "unban");
        MessageHub.inst.GetPortByAction("Alliance:banByAdmin").SendRequest(ht, UnblockMemberCallback, true);
    }

    void UnblockMemberCallback(bool ret, object data)
    {
        if (ret)
        {
            // Rebuilds from the cached alliance data after a successful unban.
            RefreshBlockedMembersList();
        }
    }

    //----------------
    // UI Callbacks
    //----------------
    public override void OnOpen(UIControler.UIParameter orgParam = null)
    {
        base.OnOpen(orgParam);
        mTabs.onTabSelected += OnTabPressed;
        // Tab events are subscribed before the first tab is selected, so any selection event
        // raised here reaches OnTabPressed.
        mTabs.SetCurrentTab(0, true);

        mMembersSearchPage.mSearchInput.defaultText = I2.Loc.ScriptLocalization.Get("alliance_tap_here_to_search", true);
        mMembersSearchPage.mSearchInput.value = string.Empty;
        mMembersSearchPage.mSearchButton.isEnabled = false;
        // Input text, button state and search rows are reset on every open.
        ClearSearchList();
    }

    public override void OnClose(UIControler.UIParameter orgParam = null)
    {
        base.OnClose(orgParam);
        // Removing the handler matches the subscription in OnOpen, so reopening does not call
        // OnTabPressed twice per tab.
        mTabs.onTabSelected -= OnTabPressed;
    }
}
