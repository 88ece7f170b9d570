/*
 * A singleton, created on first access, holds the alliance package state that the dialogs share:
 * the claimable and sendable counts, the current page and page total, and the packages of the last
 * loaded page. Initialize fetches the counts once and then listens on the alliance_gift port for
 * count pushes, which it passes on through OnNotifyUpdate; Dispose stops listening. A load request
 * replaces the page fields and the list and then raises the matching load callback. Claim and send
 * requests raise their own callback, call the caller's callback and then reload the same page.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DB;

//===== AlliancePackageManager =====
public class AlliancePackageManager
{
    static AlliancePackageManager instance;

    /// <summary>
    /// Raised after each alliance_gift push has updated the counts.
    /// </summary>
    public Action OnNotifyUpdate;

	public Action OnRequestLoadCanClaim;
    public Action OnRequestLoadCanSend;

    /// <summary>
    /// Raised only after a successful claim or send, before the caller's callback.
    /// </summary>
    public Action OnRequestClaim;
	public Action OnRequestSend;

    /// <summary>
    /// Callers get this same list through PackageDataList, and DecodeData clears and refills it in
    /// place.
    /// </summary>
    List<AlliancePackageData> _packageDataList = new List<AlliancePackageData>();
    //Property
    public static AlliancePackageManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new AlliancePackageManager();
            }
            return instance;
        }
    }

    public long CanClaimCount { get; private set; }
    public long CanSendCount { get; private set; }

    /// <summary>
    /// Holds 0 until a load reply sets it; NextPage and PrevPage also move it.
    /// </summary>
    public long Page { get; private set; }
    public long TotalPage { get; private set; }

    public List<AlliancePackageData> PackageDataList
    {
        get
        {
            return _packageDataList;
        }
    }

    //Event
    public void Initialize()
    {
        // The stats load only updates the counts and raises no callback.
        HubPort port_load = MessageHub.inst.GetPortByAction("AllianceGift:loadStats");
        port_load.SendLoader(null, (bool ret, object data) =>
        {
            if (ret)
            {
                DecodeCount(data);
            }
        }, true, false);

        HubPort port = MessageHub.inst.GetPortByAction("alliance_gift");
        port.AddEvent(CommandPackageNotifyUpdate);
    }
    public void Dispose()
    {
        HubPort port = MessageHub.inst.GetPortByAction("alliance_gift");
        port.RemoveEvent(CommandPackageNotifyUpdate);
    }
    void CommandPackageNotifyUpdate(object data)
    {
        // Count keys missing from a push leave those counts unchanged, and listeners are told in
        // either case.
        DecodeCount(data);
        if (OnNotifyUpdate != null)
        {
            OnNotifyUpdate();
        }
    }

    //RPC Call
    public void RequestLoadCanClaim(long page)
    {
        Hashtable postData = new Hashtable();
        postData["page"] = page;
        RequestManager.inst.SendRequest("AllianceGift:loadClaimable", postData, (bool ret, object data) =>
        {
            // The page data is decoded before the listeners are told, so handlers read the new
            // PackageDataList; a failed load keeps the list and still tells them.
            if (ret) DecodeData(data);

            if (OnRequestLoadCanClaim != null)
				OnRequestLoadCanClaim();
        }, true);
    }
    public void RequestLoadCanSend(long page)
    {
        Hashtable postData = new Hashtable();
        postData["page"] = page;
        RequestManager.inst.SendRequest("AllianceGift:loadSendable", postData, (bool ret, object data) =>
        {
            if (ret) DecodeData(data);

            if (OnRequestLoadCanSend != null)
                OnRequestLoadCanSend();
        }, true);
    }
    public void RequestClaim(long[] packageIDList, long page, Action<Dictionary<long,long>> callback)
    {
        ArrayList dataGiftList = new ArrayList();
        dataGiftList.AddRange(packageIDList);

        Hashtable postData = new Hashtable();
        postData["gift_ids"] = dataGiftList;
        postData["page"] = page;

        RequestManager.inst.SendRequest("AllianceGift:claim", postData, (bool ret, object data) =>
        {
            // A failed claim returns without raising any callback and without a reload.
            if (!ret) return;

            // The rewards map is null when the reply has no rewards table, and it reaches the
            // caller as null.
            var rewards = DecodeRewards(data);
            if (OnRequestClaim != null)
            {
                OnRequestClaim();
            }
            if (callback != null)
            {
                callback(rewards);
            }

            //Reload
            RequestLoadCanClaim(page);
        }, true);
    }
    public void RequestSend(long[] packageIDList, bool anonymous, long page, Action callback)
    {
        ArrayList dataGiftList = new ArrayList();
        dataGiftList.AddRange(packageIDList);

        Hashtable postData = new Hashtable();
        postData["gift_ids"] = dataGiftList;
        // The anonymous flag goes in the request body next to the IDs and the page.
        postData["anonymous"] = anonymous;
        postData["page"] = page;

        RequestManager.inst.SendRequest("AllianceGift:send", postData, (bool ret, object data) =>
        {
            // A failed send returns without raising any callback and without a reload.
            if (!ret) return;

			if (OnRequestSend != null)
				OnRequestSend();

            if (callback != null)
            {
                callback();
            }

            //Reload
            RequestLoadCanSend(page);
        }, true);
    }

    void DecodeCount(object data)
    {
        Hashtable hash = data as Hashtable;
        if (hash == null) return;

        // Only keys that are present are applied, so a partial payload can update one count and
        // leave the other.
        if (hash.ContainsKey("claimable_amount"))
        {
            long claimableAmount = 0;
            DatabaseTools.UpdateData(hash, "claimable_amount", ref claimableAmount);
            CanClaimCount = claimableAmount;
        }

        if (hash.ContainsKey("sendable_amount"))
        {
            long sendableAmount = 0;
            DatabaseTools.UpdateData(hash, "sendable_amount", ref sendableAmount);
            CanSendCount = sendableAmount;
        }
    }
    void DecodeData(object data)
    {
        Hashtable hash = data as Hashtable;
        if (hash == null) return;

        // The locals start at 1 for page and 0 for the total before UpdateData reads the reply.
        long page = 1;
        DatabaseTools.UpdateData(hash, "page", ref page);
        Page = page;

        long totalPage = 0;
        DatabaseTools.UpdateData(hash, "pageTotal", ref totalPage);
        TotalPage = totalPage;

        // Page and TotalPage are updated even when items is missing, but the list then stays as it
        // was; an items array that is present but empty clears the list.
        ArrayList itemsList = hash["items"] as ArrayList;
        if (itemsList == null) return;

        _packageDataList.Clear();

        for (int i = 0; i < itemsList.Count; ++i)
        {
            object item = itemsList[i];

            AlliancePackageData packageData = new AlliancePackageData();
            packageData.Decode(item);
            _packageDataList.Add(packageData);
        }
    }
    Dictionary<long, long> DecodeRewards(object data)
    {
        Hashtable hash = data as Hashtable;
        if (hash == null) return null;

        if (!hash.ContainsKey("rewards")) return null;

        Hashtable hashRewards = hash["rewards"] as Hashtable;
        if (hashRewards == null) return null;

        Dictionary<long, long> result = new Dictionary<long, long>();
        // Each key and value is parsed from its string form into an item ID and a quantity.
        foreach (var rewardKey in hashRewards.Keys)
        {
            long itemID = 0;
            DatabaseTools.UpdateData(rewardKey.ToString(), ref itemID);
            long itemQuantity = 0;
            DatabaseTools.UpdateData(hashRewards[rewardKey].ToString(), ref itemQuantity);
            result.Add(itemID, itemQuantity);
        }
        return result;
    }

    public long NextPage()
    {
        // Stops at TotalPage; from page 3 of 3 it stays at 3, and with a total of 0 the page
        // becomes 0.
        ++Page;
        if (Page > TotalPage)
        {
            Page = TotalPage;
        }
        return Page;
    }
    public long PrevPage()
    {
        // Stops at 1, so going back from page 1 stays on page 1.
        --Page;
        if (Page < 1)
        {
            Page = 1;
        }
        return Page;
    }

    /// <summary>
    /// Returns the first entry, in list order, whose required honor is above the current honor, or
    /// the last entry once every requirement is reached. For example, with tiers at 100 and 300,
    /// honor 50 gives the 100 tier. It returns null outside an alliance.
    /// </summary>
    public AlliancePackageHonorRewardInfo GetInfoByCurrentHonor()
    {
        if (PlayerData.inst.allianceId <= 0) return null;

        long honor = PlayerData.inst.allianceData.honor;

        List<AlliancePackageHonorRewardInfo> infoList = ConfigManager.inst.DB_AlliancePackageHonorReward.GetAllInfo();
        for (int i = 0; i < infoList.Count; ++i)
        {
            AlliancePackageHonorRewardInfo info = infoList[i];

            if (honor < info.RequireHonorPoint)
            {
                return info;
            }
        }

        return infoList[infoList.Count - 1];
    }
    /// <summary>
    /// Returns the honor required for the next tier, a running total like the honor itself. For
    /// example, with tiers at 100 and 300, honor 150 gives 300.
    /// </summary>
    public long GetMaxHonorByCurrentHonor()
    {
        if (PlayerData.inst.allianceId <= 0) return 0;

        long honor = PlayerData.inst.allianceData.honor;

        List<AlliancePackageHonorRewardInfo> infoList = ConfigManager.inst.DB_AlliancePackageHonorReward.GetAllInfo();
        if (infoList.Count == 0) return 0;
        // With a single tier, or with honor below the first tier, the first threshold is the
        // target.
        if (infoList.Count == 1 || honor < infoList[0].RequireHonorPoint) return infoList[0].RequireHonorPoint;

        for (int i = 1; i < infoList.Count; ++i)
        {
            AlliancePackageHonorRewardInfo info = infoList[i];

            if (honor < info.RequireHonorPoint)
            {
                return info.RequireHonorPoint;
            }
        }
        // Past the last tier, the last threshold is returned, so the progress percent can exceed 1.
        return infoList[infoList.Count - 1].RequireHonorPoint;
    }
}
