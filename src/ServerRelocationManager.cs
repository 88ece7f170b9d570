/*
 * Coordinates moving a player between kingdoms through a lazily created singleton. It sends
 * migrate requests, caches the item lists the server returns, and reads relocation and punish
 * times from player data. It also checks the preconditions for relocating or going back, and
 * switches the view to the world map or another kingdom. Init and Dispose must be paired because
 * they add and remove the game-mode handler that clears IsRelocating on entering city mode. Each
 * condition check reports only its first failure in an alert box and returns false.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DB;
using UI;
using UnityEngine;

public class ServerRelocationManager
{
    /// <summary>
    /// Config name used both to look up the relocate item's timer and to count the player's
    /// relocate items.
    /// </summary>
    public const string RELOCATE_ITEM_NAME = "item_kingdom_relocate";

    /// <summary>
    /// Created on first access to Instance and not replaced afterwards.
    /// </summary>
    private static ServerRelocationManager instance;

    /// <summary>
    /// Raised after a successful goBack request, after the caller's own callback.
    /// </summary>
    public Action OnRequestGoBack;
    public Action OnRequestQuickUseItem;

    private bool isRelocation;

    /// <summary>
    /// Both lists are filled only by UpdateQuickUseItemList and exposed as the same List objects,
    /// so callers see later refreshes in place.
    /// </summary>
    private List<long> quickUseItemList = new List<long>();
    private List<long> unusedItemList = new List<long>();

    public static ServerRelocationManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new ServerRelocationManager();
            }

            return instance;
        }
    }

    public void Init()
    {
        GameEngine.Instance.OnGameModeReady += OnGameModeReady;
    }

    public void Dispose()
    {
        GameEngine.Instance.OnGameModeReady -= OnGameModeReady;
    }

    /// <summary>
    /// Reaching city mode ends any relocation in progress.
    /// </summary>
    private void OnGameModeReady()
    {
        if (GameEngine.Instance.CurrentGameMode == GameEngine.GameMode.CityMode)
        {
            IsRelocating = false;
        }
    }

    /// <summary>
    /// Sends no payload. On failure neither the callback nor OnRequestGoBack runs.
    /// </summary>
    public void RequestGoBack(Action complete)
    {
        RequestManager.inst.SendRequest("kingdomMigrate:goBack", null, (bool ret, object obj) =>
            {
                if (ret)
                {
                    if (complete != null)
                        complete();

                    if (OnRequestGoBack != null)
                        OnRequestGoBack();
                }
            });
    }

    /// <summary>
    /// Works like RequestGoBack: success runs complete and then OnRequestQuickUseItem, and failure
    /// runs neither.
    /// </summary>
    public void RequestQuickUseItem(Action complete)
    {
        RequestManager.inst.SendRequest("kingdomMigrate:quickUseItem", null, (bool ret, object obj) =>
            {
                if (ret)
                {
                    if (complete != null)
                        complete();

                    if (OnRequestQuickUseItem != null)
                        OnRequestQuickUseItem();
                }
            });
    }

    public void RequestQuickItemIDs(Action complete)
    {
        RequestManager.inst.SendRequest("kingdomMigrate:getQuickItemIds", null, (bool ret, object obj) =>
            {
                if (ret)
                {
                    // The lists are rebuilt before complete runs, so the callback reads fresh
                    // data.
                    UpdateQuickUseItemList(obj);

                    if (complete != null)
                        complete();
                }
            });
    }

    public bool IsRelocating
    {
        get { return isRelocation; }

        set
        {
            isRelocation = value;
        }
    }

    /// <summary>
    /// True from now up to and including the go-back time, and only when a go-back time is set. For
    /// example, a goBackTime of 1000 gives true at 1000 and false at 1001.
    /// </summary>
    public bool ShowRepent()
    {
        if (PlayerData.inst.userData.RelocationInfo != null)
        {
            long repentTime = Instance.GetRepentTime();
            return repentTime > 0 && NetServerTime.inst.ServerTimestamp <= repentTime;
        }

        return false;
    }

    /// <summary>
    /// Scans the incoming relocation list in order and returns the first entry with a matching
    /// world, or null when there is no list or no match.
    /// </summary>
    public ServerRelocationData GetRelocationData(long worldID)
    {
        ServerRelocationActivityData inData = ActivityManager.Intance.InRelocationData;

        if (inData != null && inData.DataList != null)
        {
            for (int i = 0; i < inData.DataList.Count; i++)
            {
                ServerRelocationData data = inData.DataList[i];
                if (data.WorldID == worldID)
                {
                    return data;
                }
            }
        }
        return null;
    }

    public List<long> QuickUseItemList
    {
        get { return quickUseItemList; }
    }

    public List<long> UnusedItemList
    {
        get { return unusedItemList; }
    }

    private void UpdateQuickUseItemList(object obj)
    {
        // Both lists are cleared even when the response lacks a key, so a reply without ids leaves
        // them empty.
        quickUseItemList.Clear();
        ArrayList arrIds = null;
        DatabaseTools.UpdateData(obj as Hashtable, "ids", ref arrIds);
        if (arrIds != null)
        {
            foreach (var item in arrIds)
            {
                long id = 0;
                // Each entry is converted through its text form before being parsed into a long
                // id.
                DatabaseTools.UpdateData(item.ToString(), ref id);
                quickUseItemList.Add(id);
            }
        }

        unusedItemList.Clear();
        arrIds = null;
        DatabaseTools.UpdateData(obj as Hashtable, "unused_ids", ref arrIds);
        if (arrIds != null)
        {
            foreach (var item in arrIds)
            {
                long id = 0;
                DatabaseTools.UpdateData(item.ToString(), ref id);
                unusedItemList.Add(id);
            }
        }
    }

    /// <summary>
    /// True as soon as any listed item has a positive count in the bag, and false for an empty
    /// list.
    /// </summary>
    public bool HasQuickUseItemsLeft()
    {
        for (int i = 0; i < quickUseItemList.Count; ++i)
        {
            long itemId = quickUseItemList[i];
            if (ItemBag.Instance.GetItemCount(itemId) > 0)
            {
                return true;
            }
        }
        return false;
    }

    public bool HasUnuseItemsLeft()
    {
        for (int i = 0; i < unusedItemList.Count; ++i)
        {
            long itemId = unusedItemList[i];
            if (ItemBag.Instance.GetItemCount(itemId) > 0)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns zero when there is no relocation info, which CheckPunishTime treats as no punishment
    /// in effect.
    /// </summary>
    public long GetPunishTime()
    {
        if (PlayerData.inst.userData.RelocationInfo != null)
        {
            return PlayerData.inst.userData.RelocationInfo.punishEndTime;
        }
        return 0;
    }

    /// <summary>
    /// Reads the remaining time stored on the relocate item's config entry, or 0 when the item is
    /// not configured.
    /// </summary>
    public long GetNextTime()
    {
        ItemStaticInfo item = ConfigManager.inst.DB_Items.GetItem(RELOCATE_ITEM_NAME);
        if (item != null)
        {
            return item.RemainTime;
        }

        return 0;
    }

    /// <summary>
    /// The go-back deadline as a server timestamp. It is 0 when no relocation info exists, which
    /// ShowRepent and the repent popup treat as no repent window.
    /// </summary>
    public long GetRepentTime()
    {
        if (PlayerData.inst.userData.RelocationInfo != null)
        {
            return PlayerData.inst.userData.RelocationInfo.goBackTime;
        }
        return 0;
    }

    public bool IsMyKingdom(long worldID)
    {
        return worldID == PlayerData.inst.userData.world_id;
    }

    public bool MyKindomIsInOutRelocation()
    {
        List<ServerRelocationData> datas = ActivityManager.Intance.OutRelocationData.DataList;
        foreach (ServerRelocationData data in datas)
        {
            if (IsMyKingdom(data.WorldID))
            {
               return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Prepares the PVP map data and a camera plane, then enters the world system in its relocation
    /// state, but only when Create returns a system.
    /// </summary>
    public void ShowWorldMap()
    {
        PVPMapData.Initialize();
        UIManager.inst.tileCamera.SetXYPlane(new Plane(Vector3.back, Vector3.zero));

        WorldSystem ws = WorldSystem.Create();
        if (ws)
        {
            ws.EnterWorldSystem(WorldSystem.State.Relocation);
        }
    }

    /// <summary>
    /// Outside PVP mode it first switches mode, clears the pending goto to zero and loads the world
    /// map. Then it leaves the world system, shows the PVP view and the kingdom HUD, and moves the
    /// map to a fixed coordinate in the given kingdom.
    /// </summary>
    public void GoToOtherKingdom(long kingdomID)
    {
        if (GameEngine.Instance.CurrentGameMode != GameEngine.GameMode.PVPMode)
        {
            PVPMap.PendingGotoRequest = Coordinate.zero;
            GameEngine.Instance.CurrentGameMode = GameEngine.GameMode.PVPMode;
            CitadelSystem.inst.OnLoadWorldMap();
        }

        WorldSystem.Instance.ExitWorldSystem();

        PVPSystem.Instance.Show(true);
        UIManager.inst.publicHUD.SwitchToPart(GAME_LOCATION.KINGDOM);

        PVPSystem.Instance.Map.GotoLocation(new Coordinate(kingdomID, 640, 1274));
    }

    /// <summary>
    /// States outside the three handled ones return an empty string, as they do in
    /// GetKingdomStateIcon.
    /// </summary>
    public string GetKingdomStateStr(ServerRelocationActivityData.ServerState state)
    {
        switch (state)
        {
            case ServerRelocationActivityData.ServerState.Peace:
                return Utils.XLAT("event_relocate_peaceful_name");
            case ServerRelocationActivityData.ServerState.Warring:
                return Utils.XLAT("event_relocate_warring_name");
            case ServerRelocationActivityData.ServerState.InWar:
                return Utils.XLAT("event_relocate_in_war_name");
        }
        return string.Empty;
    }

    public string GetKingdomStateIcon(ServerRelocationActivityData.ServerState state)
    {
        switch (state)
        {
            case ServerRelocationActivityData.ServerState.Peace:
                return "icon_server_state_1";
            case ServerRelocationActivityData.ServerState.Warring:
                return "icon_server_state_2";
            case ServerRelocationActivityData.ServerState.InWar:
                return "icon_server_state_3";
        }
        return string.Empty;
    }

    /// <summary>
    /// Checks run in order and stop at the first failure, so the player sees one alert. Going back
    /// needs no alliance, the city in its own non-pit kingdom, no own marches and no held auction
    /// gold.
    /// </summary>
    public bool CheckRepentConditions()
    {
        if (!CheckAlliance())
        {
            ShowAlert(Utils.XLAT("event_relocate_return_alliance_description"));
            return false;
        }
        if (!CheckKingdom())
        {
            ShowAlert(Utils.XLAT("event_relocate_return_kingdom_territory_description"));
            return false;
        }
        if (!CheckMarch())
        {
            ShowAlert(Utils.XLAT("event_relocate_return_troops_recall_description"));
            return false;
        }
        if (!CheckAuction())
        {
            ShowAlert(Utils.XLAT("event_relocate_return_auction_action_off_1_description"));
            return false;
        }

        return true;
    }

    /// <summary>
    /// Relocating also needs a relocate item, an ended punish time, a stronghold above the level
    /// limit and enough account age, checked in this order. The stronghold and age checks share one
    /// alert that shows both limits.
    /// </summary>
    public bool CheckRelocationConditions()
    {
        if (!CheckRelocationItem())
        {
            ShowAlert(Utils.XLAT("toast_event_relocate_no_high_scrolls"));
            return false;
        }
        if (!CheckAlliance())
        {
            ShowAlert(Utils.XLAT("event_relocate_no_alliance_description"));
            return false;
        }
        if (!CheckKingdom())
        {
            ShowAlert(Utils.XLAT("event_relocate_kingdom_territory_description"));
            return false;
        }
        if (!CheckMarch())
        {
            ShowAlert(Utils.XLAT("event_relocate_use_scroll_description"));
            return false;
        }
        if (!CheckPunishTime())
        {
            ShowAlert(Utils.XLAT("event_relocate_punish_alert_cd_description"));
            return false;
        }
        if (!CheckFortress() || !CheckCTime())
        {
            ServerRelocationActivityData data = ActivityManager.Intance.OutRelocationData;
            ShowAlert(Utils.XLAT("event_relocate_stronghold_level_description", "0", data.MinRegisterDay, "1", data.StrongholdLevel));
            return false;
        }
        if (!CheckAuction())
        {
            ShowAlert(Utils.XLAT("event_relocate_stronghold_level_2_description"));
            return false;
        }

        return true;
    }

    /// <summary>
    /// Shows a one-button confirmation box with a fixed title and the given text.
    /// </summary>
    private void ShowAlert(string content)
    {
        UIManager.inst.ShowConfirmationBox(Utils.XLAT("event_terrible_title"),
                content,
                Utils.XLAT("id_uppercase_okay"),
                null,
                ChooseConfirmationBox.ButtonState.OK_CENTER);
    }

    public bool CheckRelocationItem()
    {
        return ItemBag.Instance.GetItemCount(RELOCATE_ITEM_NAME) > 0;
    }

    public bool CheckCTime()
    {
        // Compares account age in seconds against whole days. With a MinRegisterDay of 7, the
        // player needs at least 604800 seconds since CTime.
        return NetServerTime.inst.ServerTimestamp - PlayerData.inst.userData.CTime >= ActivityManager.Intance.OutRelocationData.MinRegisterDay * 86400;
    }

    public bool CheckFortress()
    {
        long strongholdLevel = PlayerData.inst.CityData.GetHighestBuildingLevelFor("stronghold");
        long levelLimit = ActivityManager.Intance.OutRelocationData.StrongholdLevel; 
        // Must be strictly above the limit: with a limit of 10, a level 10 stronghold fails and
        // level 11 passes.
        return strongholdLevel > levelLimit;
    }

    public bool CheckAlliance()
    {
        // Passes only when the player has no alliance (id 0).
        return PlayerData.inst.userData.allianceId == 0;
    }

    public bool CheckKingdom()
    {
        // The city must sit in the player's home world, and that world must not be a pit world.
        return PlayerData.inst.userData.world_id == PlayerData.inst.CityData.Location.K && !MapUtils.IsPitWorld(PlayerData.inst.CityData.Location.K);
    }

    public bool CheckMarch()
    {
        List<MarchData> datas = DBManager.inst.DB_March.GetMarchListByUserId(PlayerData.inst.uid, false);
        // A missing march list and an empty list both count as no marches.
        return datas == null || datas.Count <= 0;
    }

    public bool CheckAuction()
    {
        return PlayerData.inst.userData.AuctionHoldGoldDic.Count == 0;
    }

    public bool CheckPunishTime()
    {
        // Passes once the punish end time has been reached, including that exact second.
        return GetPunishTime() <= NetServerTime.inst.ServerTimestamp;
    }

    public void ShowKingConfirm(Action callback)
    {
        MessageBoxWith2Buttons.Parameter param = new MessageBoxWith2Buttons.Parameter();
        param.title = Utils.XLAT("id_uppercase_warning");
        // The player's world id fills both placeholders, each prefixed with #.
        string content = Utils.XLAT("toast_event_relocate_king_warning", "0", "#" + PlayerData.inst.userData.world_id, "1", "#" + PlayerData.inst.userData.world_id);
        content += "\n";
        content += Utils.XLAT("toast_event_relocate_king_confirm_go");
        param.content = content;
        param.yes = Utils.XLAT("id_uppercase_okay");
        param.no = Utils.XLAT("id_uppercase_cancel");
        param.yesCallback = () =>
            {
                if (callback != null)
                    callback();
            };
        UIManager.inst.OpenPopup("MessageBoxWith2Buttons", param);
    }

    public bool CheckInRepent()
    {
        // Strict check: at exactly goBackTime this returns false while ShowRepent still returns
        // true.
        return PlayerData.inst.userData.RelocationInfo != null && (PlayerData.inst.userData.RelocationInfo.goBackTime - NetServerTime.inst.ServerTimestamp > 0);
    }

    /// <summary>
    /// Asks before going back. Confirm and cancel are each optional and run from the matching
    /// button.
    /// </summary>
    public void ShowRepentAlert(Action confirm, Action cancel)
    {
        MessageBoxWith2Buttons.Parameter param = new MessageBoxWith2Buttons.Parameter();
        param.title = Utils.XLAT("account_warning_title");
        param.content = Utils.XLAT("event_repent_relocate_buff_disappear");
        param.yes = Utils.XLAT("id_okay");
        param.no = Utils.XLAT("id_no");
        param.yesCallback = () =>
        {
            if (confirm != null)
                confirm();
        };
        param.noCallback = () =>
        {
            if (cancel != null)
                cancel();
        };
        param.style = MessageBoxWith2Buttons.Style.BlueRed;
        UIManager.inst.OpenPopup("MessageBoxWith2Buttons", param);
    }
}
