/*
 * Singleton behind the mega-defense actions on a map tile. Callers first pass SetData either a
 * troop map or fortress data, together with the tile. StartDefense, ReplaceDefenseLeader and
 * IncreaseDefenseTime then check the player's membership, read the gold cost and durations from
 * game config, and open a confirm popup whose yes callback posts the matching PVP request.
 * Successful start and leader-change requests call OnRefreshHandler, while an add-time reply
 * writes the new end timestamp onto the tile. Pushes on the "super_defend" port, hooked in
 * Initialize and removed in Dispose, show an activation toast.
 */
using DB;
using System;
using System.Collections;
using System.Collections.Generic;

public class SuperDefendPayload
{
	/// <summary>
	/// Invoked after a successful start or leader-change request so the owning view can reload; it
	/// is not called for added time.
	/// </summary>
	public System.Action OnRefreshHandler;
	/// <summary>
	/// Maps owner uid to one of that owner's march ids; the fortress overload of SetData nulls it,
	/// and HasJoin reads only its keys.
	/// </summary>
	private Dictionary<long,long> _troops;
	public bool IsSuperRally = false;
	public bool IsAcMarch = false;
	private TileData _tileData;

	private static SuperDefendPayload _instance = null;

	public static SuperDefendPayload Instance {
		get {
			if (_instance == null) {
				_instance = new SuperDefendPayload ();
			}
			return _instance;
		}
	}

	public void Initialize ()
	{
		MessageHub.inst.GetPortByAction ("super_defend").AddEvent (OnSuperDefendPushed);
	}

	public void Dispose ()
	{
		MessageHub.inst.GetPortByAction ("super_defend").RemoveEvent (OnSuperDefendPushed);
	}

	private void OnSuperDefendPushed (object data)
	{
        ShowSuperDefendToast();
    }

    public void SetData(List<long> marchIds,TileData tileData,bool isAcMarch)
    {
		_troops = new Dictionary<long,long>();
		for (int i = 0; i < marchIds.Count; i++) 
		{
			MarchData marchData = DBManager.inst.DB_March.Get(marchIds[i]);
			// An owner with several marches keeps only the first listed march id; for example, ids
			// 7 and 9 both owned by uid 3 give {3: 7}.
			if (!_troops.ContainsKey(marchData.ownerUid)) 
			{
				_troops.Add(marchData.ownerUid,marchData.marchId);
			}
		}
		SetData(_troops,tileData,isAcMarch);
    }

    public void SetData(Dictionary<long,long> troops,TileData tileData,bool isAcMarch = false)
    {
		_troops = troops;
		TileData = tileData;
        // The troop and fortress overloads each clear the other source, so HasJoin tests only the
        // one set last.
        FortressData = null;
        IsAcMarch = isAcMarch;
    }

    public void SetData(AllianceFortressData data,TileData tileData,bool isAcMarch = false)
    {
        FortressData = data;
        TileData = tileData;
		_troops = null;
        IsAcMarch = isAcMarch;
    }
    
    TileData TileData
    {
        get
        {
            // Each read fetches the tile at the stored location from the map again, so end
            // timestamps and owners come from the map's current data rather than the instance
            // passed to SetData.
            if (_tileData != null)
            {
                return PVPMapData.MapData.GetReferenceAt(_tileData.Location);
            }
            return null;
        }
        set
        {
            _tileData = value;
        }
    }

    private AllianceFortressData FortressData { get; set;}

    public int LeftTime
    {
        get
        {
			if (TileData != null)
			{
                int left = 0;
                // Seconds left are the end timestamp minus server time and go negative after
                // expiry: an end of 1000 at server time 940 gives 60, and at 1010 gives -10.
                if(IsAcMarch)
                {
					left = (int)TileData.AcSuperDefend - NetServerTime.inst.ServerTimestamp;
                }
                else
                {
					left = (int)TileData.SuperDefend - NetServerTime.inst.ServerTimestamp;
                }
				return left;
			}
			return 0;
		}
	}

	public long OwnerId
	{
		get
		{
			if (TileData != null) 
			{
                if(IsAcMarch)
                {
                    // For alliance marches, ownership of fortress and temple tiles comes from
                    // their own AcOwnerUid, or 0 if that data is absent; every other tile type
                    // falls back to OwnerID.
                    switch (TileData.TileType) 
                    {
                        case TileType.AllianceFortress:
                            if(TileData.FortressData != null)
                            {
                                return TileData.FortressData.AcOwnerUid;
                            }
                            return 0;
                        case TileType.AllianceTemple:
                            if(TileData.TempleData != null)
                            {
                                return TileData.TempleData.AcOwnerUid;
                            }
                            return 0;
                    }
                }
                return TileData.OwnerID;
			}
			return 0;
		}
	}

    public void StartDefense(bool isAcMarch = false,System.Action callBack = null)
    {
        // Nothing happens until SetData has supplied a troop map or fortress data and the tile
        // still resolves on the map.
        if ((FortressData == null && _troops == null) || TileData == null)
        {
            return;
        }
        if (!HasJoin())
        {
			string msg = "toast_only_reinforcements_activate_mega_defense";
			string prompt = Utils.XLAT(msg);
			UI.UIManager.inst.toast.Show(prompt, null, 3f, false);
            return;
        }
		GameConfigInfo data = ConfigManager.inst.DB_GameConfig.GetData("super_defense_gold_cost");
		// If the cost entry is missing, the popup shows Int32.MaxValue gold; a missing duration is
		// formatted as 0.
		int gold_cost = Int32.MaxValue;
		if (data != null) {
			gold_cost = data.ValueInt;
		}
		int timeCost = 0;
		data = ConfigManager.inst.DB_GameConfig.GetData("super_defense_duration");
		if (data != null) {
			timeCost = data.ValueInt;
		}
		SuperDoubleButtonPopup.Parameter param = new SuperDoubleButtonPopup.Parameter ();
		param.title = Utils.XLAT("march_mega_defense_name");
		param.content = Utils.XLAT("march_mega_defense_spend_gold_confirm_description",
			new object[] {
				0, gold_cost,
				1, Utils.FormatTime(timeCost, false,false,true)});
		param.no = Utils.XLAT("id_uppercase_cancel");
		param.yes = Utils.XLAT("id_uppercase_confirm");
		param.showCoin = true;
		param.showTime = false;
		param.coinCount = gold_cost;
		param.noCallback = null;
        // The isAcMarch argument, not the IsAcMarch field, decides which defense the request
        // targets.
        param.yesCallback = () =>
        {
            this.ComfirmActivtyDefense(isAcMarch);
        };
        // The caller's callback is handed to the popup as its not-enough-gold handler.
        param.notEnoughGoldCallBack = callBack;
		UI.UIManager.inst.OpenPopup ("SuperDoubleButtonPopup", param);
    }

    private void ComfirmActivtyDefense(bool isAcMarch = false)
    {
        // The request names the tile by world and coordinates; the server's reply data is not read
        // here.
        Hashtable postData = Utils.Hash("uid", PlayerData.inst.uid, "current_world_id",
            PlayerData.inst.userData.current_world_id, "x", TileData.Location.X, "y", TileData.Location.Y, "ac_march",isAcMarch);
        RequestManager.inst.SendRequest("PVP:startSuperDefend", postData, (bool ret, object data) =>
        {
            if (ret && OnRefreshHandler != null)
            {
                OnRefreshHandler();
            }
        }, true);
    }

    private bool HasJoin()
    {
        // Fortress membership is decided by AllianceBuildUtils. A troop map counts the player as
        // joined when their uid is one of its keys, and with neither source the answer is false.
        if (FortressData != null)
        {
            return AllianceBuildUtils.HasJoin(FortressData);
        }
        if (_troops != null) 
		{
			foreach (var item in _troops.Keys)
			{	
				if (item == PlayerData.inst.uid) {
					return true;
				}
			}
		}
        return false;
    }

    public void ReplaceDefenseLeader(bool isAcMarch = false,System.Action callBack = null)
    {
        if ((FortressData == null && _troops == null) || TileData == null)
        {
            return;
        }
        if (!HasJoin())
        {
			string msg = Utils.XLAT("toast_only_reinforcements_activate_mega_defense");
			UI.UIManager.inst.toast.Show (msg, null, 3f, false);
            return;
        }
        // The current leader only gets a toast; the change-leader popup is not opened for them.
        if (OwnerId == PlayerData.inst.uid) 
		{
			string msg = Utils.XLAT("toast_mega_defense_activated");
			UI.UIManager.inst.toast.Show (msg, null, 3f, false);
            return;
        }
        
        GameConfigInfo data = ConfigManager.inst.DB_GameConfig.GetData ("super_defense_captain_change_gold_cost");
		int gold_cost = Int32.MaxValue;
		if (data != null) {
			gold_cost = data.ValueInt;
		}
		int timeCost = 0;
		// Both values use the leader-change config keys, with the same fallbacks as StartDefense.
		data = ConfigManager.inst.DB_GameConfig.GetData ("super_defense_captain_change_duration");
		if (data != null) {
			timeCost = data.ValueInt;
		}
		SuperDoubleButtonPopup.Parameter param = new SuperDoubleButtonPopup.Parameter ();
		param.title = Utils.XLAT("march_mega_rally_change_leader_button");
		param.content = Utils.XLAT("march_mega_defense_leader_confirm_description",
			new object[] {
				0, gold_cost,
				1, Utils.FormatTime(timeCost, false,false,true)});
		param.yes = Utils.XLAT("id_uppercase_confirm");
		param.no = Utils.XLAT("id_uppercase_cancel");
		param.showCoin = true;
		param.showTime = false;
		param.coinCount = gold_cost;
		param.yesCallback = () =>
		{
			this.ComfirmExchangeOwner(isAcMarch);
		};
		param.noCallback = null;
		param.notEnoughGoldCallBack = callBack;
		UI.UIManager.inst.OpenPopup ("SuperDoubleButtonPopup", param);
    }

    private void ComfirmExchangeOwner(bool isAcMarch = false)
    {
        Hashtable postData = Utils.Hash("uid", PlayerData.inst.uid, "current_world_id",
            PlayerData.inst.userData.current_world_id, "x", TileData.Location.X, "y", TileData.Location.Y, "ac_march",isAcMarch);
        RequestManager.inst.SendRequest("PVP:exchangeSuperDefendOwner", postData, (bool ret, object data) =>
        {
            if (ret && OnRefreshHandler != null)
            {
                OnRefreshHandler();
            }
        }, true);
    }

	public int GetRemainTime(TileData tileData,bool isAcMarch = false)
	{
        // The passed tile is replaced by the map's current tile at its location, so a stale
        // instance still gives the current end time.
        tileData = PVPMapData.MapData.GetReferenceAt(tileData.Location);
		if (tileData != null) 
		{
            int left = 0;
            if(isAcMarch)
            {
                left = (int)tileData.AcSuperDefend - NetServerTime.inst.ServerTimestamp;
            }
            else
            {
                left = (int)tileData.SuperDefend - NetServerTime.inst.ServerTimestamp;
            }
            return left;
		}
		return 0;
	}

    public bool IsLeader(long marchId,bool isAcMarch = false)
    {
        MarchData marchData =DBManager.inst.DB_March.Get(marchId);
        if (marchData != null)
        {
            // The tile is the one at the march's end location; a missing march or tile means the
            // march is not a leader.
            var tileData = PVPMapData.MapData.GetReferenceAt(marchData.endLocation);
			if (tileData != null) 
			{
                if(isAcMarch)
                {
                    switch (tileData.TileType) 
                    {
                        case TileType.AllianceFortress:
                            // Fortress or temple data not yet loaded means no leader, as in OwnerId.
                            return tileData.FortressData != null && marchData.ownerUid == tileData.FortressData.AcOwnerUid;
                        case TileType.AllianceTemple:
                            return tileData.TempleData != null && marchData.ownerUid == tileData.TempleData.AcOwnerUid;
                    }
                }
			    // Non-alliance marches, and alliance marches on other tile types, compare the
			    // march owner with the tile owner.
			    return marchData.ownerUid == tileData.OwnerID;
            }
        }
        return false;
    }

    public void IncreaseDefenseTime(bool isAcMarch = false,System.Action callBack = null)
    {
		if ((FortressData == null && _troops == null) || TileData == null)
		{
			return;
		}
		if (!HasJoin())
		{
			string msg = Utils.XLAT("toast_mega_defense_only_inside_add_time");
			UI.UIManager.inst.toast.Show (msg, null, 3f, false);
			return;
		}
		GameConfigInfo data = ConfigManager.inst.DB_GameConfig.GetData ("super_defense_add_gold_cost");
		// If the config entry is missing, maxTime stays 0, so any non-negative remaining time hits
		// the limit below.
		int gold_cost = Int32.MaxValue;
		if (data != null) {
			gold_cost = data.ValueInt;
		}
		int addTime = 0;
		data = ConfigManager.inst.DB_GameConfig.GetData ("super_defense_add_duration");
		if (data != null) {
			addTime = data.ValueInt;
		}
		int maxTime = 0;
		data = ConfigManager.inst.DB_GameConfig.GetData ("super_defense_duration_max");
		if (data != null) {
			maxTime = data.ValueInt;
		}
		int remainTime = GetRemainTime(TileData, isAcMarch);
		// For example, with a maximum of 86400 and 90000 seconds left, the add-time popup is
		// replaced by a limit toast; a remaining time below the maximum proceeds.
		if (remainTime >= maxTime) 
		{
			string msg = Utils.XLAT("toast_mega_rally_increase_time_limit");
			UI.UIManager.inst.toast.Show (msg, null, 3f, false);
			return;
		}
		SuperDoubleButtonPopup.Parameter param = new SuperDoubleButtonPopup.Parameter ();
		param.title = Utils.XLAT("march_mega_rally_add_time_button");
		param.content = Utils.XLAT("march_mega_defense_add_time_confirm_description",
			new object[] {
            0, gold_cost,
            1, Utils.FormatTime(addTime, false,false,true)});
		param.yes = Utils.XLAT("id_uppercase_confirm");
		param.no = Utils.XLAT("id_uppercase_cancel");
		param.showCoin = true;
		param.showTime = true;
		param.coinCount = gold_cost;
		param.yesCallback = () =>
		{
			this.ComfirmInCreateTime(isAcMarch);
		};
		param.noCallback = null;
		param.notEnoughGoldCallBack = callBack;
		UI.UIManager.inst.OpenPopup ("SuperDoubleButtonPopup", param);
    }

	private void ComfirmInCreateTime(bool isAcMarch = false)
	{
		Hashtable postData = Utils.Hash("uid", PlayerData.inst.uid, "current_world_id",
			PlayerData.inst.userData.current_world_id, "x", TileData.Location.X, "y", TileData.Location.Y, "ac_march", isAcMarch);
		RequestManager.inst.SendRequest("PVP:increaseSuperDefendTime", postData, (bool ret , object data) =>
			{
				this.OnIncreseTimeCallBack(ret,data,isAcMarch);
			}, true);
	}
	
	private void OnIncreseTimeCallBack(bool ret,object data,bool isAcMarch)
	{
		if (ret) 
		{	
			Hashtable hashtable = data as Hashtable;
			if (hashtable != null && hashtable.ContainsKey("super_defend") && TileData != null) {
				long endTime;
				// An unparsable value leaves endTime at 0, which is then written to the tile.
				long.TryParse (hashtable ["super_defend"].ToString(),out endTime);
				if(isAcMarch)
                {
					TileData.AcSuperDefend = endTime;
                }
                else
                {
					TileData.SuperDefend = endTime;
                }
			}
		}
	}

    public bool IsSuperDefendMarch(long marchId)
    {
        MarchData marchData = DBManager.inst.DB_March.Get(marchId);
        if (marchData != null)
        {
            // Whether a march is a mega-defense one is decided by MarchData itself; unknown ids
            // give false.
            return marchData.IsSuperDefend();
        }
        return false;
    }

    public void ShowSuperDefendToast()
    {
        // Uses the IsAcMarch field from the last SetData, and shows the toast only while the
        // relevant end timestamp is nonzero.
        if(IsAcMarch)
        {
			if (TileData != null && TileData.AcSuperDefend != 0) 
			{
                UI.UIManager.inst.toastManager.AddBasicToast(string.Empty, Utils.XLAT("toast_mega_garrison_activated"), Utils.XLAT("toast_building_mega_garrison_activated"));
			}
        }
        else
        {
			if (TileData != null && TileData.SuperDefend != 0)
			{
				UI.UIManager.inst.toastManager.AddBasicToast(string.Empty, Utils.XLAT("toast_mega_garrison_activated"), Utils.XLAT("toast_building_mega_garrison_activated"));
			}
        }
    }
}
