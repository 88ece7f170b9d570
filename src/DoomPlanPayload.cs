/*
 * Lazily created singleton that holds the doom plan progress and status from the server and drives
 * its popups. Initialize must run first: it subscribes to the getInfo and merge ports and sends a
 * loader request. Each getInfo reply replaces the plan, opens the plan popup if OpenDetail asked
 * for it, and raises OnDataUpdate. Each merge reply decodes into the existing plan and, when the
 * status changed, raises OnDoomPlanStatusDataChanged and triggers the tutorial. Status is
 * UN_COMBINE (0), COMBINE (1, claimable) or CLAIM (2).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DB;
using UI;
using UnityEngine;

public class DoomPlanPayload
{
    #region Base
    private static DoomPlanPayload _instance = null;

    private HubPort _mergePort;

    private HubPort _loadDataPort;

    private DoomPlanData _plan;

    private bool _openMain = false;

    public Action OnDataUpdate;

    public Action OnDoomPlanStatusDataChanged;

    public Action OnClaimCallback;

    private bool _autoOpen;

    private List<long> _dialgos;

    public float GetProgressValue()
    {
        if (_plan != null)
        {
            return _plan.ProgressValue;
        }
        return 0f;
    }

    public long GetCurrentProgress()
    {
        if (_plan != null)
        {
            return _plan.Progress;
        }
        return 0;
    }

    public bool GetAnimationFlag( int index)
    {
        // Index 3 uses the key ding_flag_3, stored per user id; any value above 0 counts as
        // played.
        var key = "ding_flag_" + index;
        int flag = PlayerPrefsEx.GetIntByUid(key);
        return flag > 0;
    }

    public void SetAnimationFlag(int index)
    {
        var key = "ding_flag_" + index;
        PlayerPrefsEx.SetIntByUid(key, 1);
    }

    public long GetCurrentStatus()
    {
        if (_plan != null)
        {
            return _plan.Status;
        }
        return 0;
    }

    public string GetProgressContent()
    {
        if (_plan != null)
        {
            return _plan.ProgressContent;
        }
        // With no plan loaded, this shows 0/10 without the translated template.
        return "0/" + DoomPlanData.MAX_COUNT;
    }

    public static DoomPlanPayload Instance
    {
        get
        {
            if (_instance == null)
                _instance = new DoomPlanPayload();
            return _instance;
        }
    }

    /// <summary>
    /// Only sends the request; the popup opens when the reply reaches OnLoadDataCallback.
    /// </summary>
    public void OpenDetail(bool auto = true, List<long> dialgos = null)
    {
        _autoOpen = auto;
        _openMain = true;
        _dialgos = dialgos;
        FetchData();
    }

    public void Initialize()
    {
        // The null checks keep a repeated Initialize from subscribing twice, but each call still
        // sends a new loader request.
        if (_mergePort == null)
        {
            _mergePort = MessageHub.inst.GetPortByAction("PlanDoom:merge");
            _mergePort.AddEvent(OnMergeCallback);
        }
        if (_loadDataPort == null)
        {
            _loadDataPort = MessageHub.inst.GetPortByAction("PlanDoom:getInfo");
            _loadDataPort.AddEvent(OnLoadDataCallback);
        }

        FetchDataByLoader();
    }

    public void Dispose()
    {
        if (_loadDataPort != null)
        {
            _loadDataPort.RemoveEvent(OnLoadDataCallback);
            _loadDataPort = null;
        }
        _openMain = false;
        if (_mergePort != null)
        {
            _mergePort.RemoveEvent(OnMergeCallback);
            _mergePort = null;
        }
        OnDataUpdate = null;
    }

    private void OnMergeCallback(object payload)
    {
        if (payload != null)
        {
            if (_plan != null)
            {
                // A merge reply that arrives before any load reply is dropped, since there is no
                // plan to decode into.
                _plan.Decode(payload);
            }
            // IsStatusChanged reflects the last Decode that carried a status key.
            if (_plan != null && _plan.IsStatusChanged)
            {
                if(OnDoomPlanStatusDataChanged != null)
                {
                    OnDoomPlanStatusDataChanged();
                }
                NewTutorial.Instance.TriggerDoomPlanTutorial();
            }
            
        }
    }

    private void FetchData()
    {
        if (_loadDataPort != null)
        {
            _loadDataPort.SendRequest();
        }
    }

    private void FetchDataByLoader()
    {
        if (_loadDataPort != null) 
        {
            _loadDataPort.SendLoader();
		}
    }

    private bool CanClaim()
    {
        if (_plan != null && _plan.Status == DoomPlanData.COMBINE)
        {
            return true;
        }
        return false;
    }

    private bool IsOver()
    {
        if (_plan != null && _plan.Status == DoomPlanData.CLAIM)
        {
            return true;
        }
        return false;
    }

    public void ShowRewards()
    {
        DoomPlanRewardsPopup.Parameter param = new DoomPlanRewardsPopup.Parameter();
        GameConfigInfo chestConfig = ConfigManager.inst.DB_GameConfig.GetData("quest_group_final_king_arthur_will_lineage_chest");
        param.itemId = chestConfig.ValueString;
        param.claimAction = "PlanDoom:claimReward";
        param.title = Utils.XLAT("id_chest_claim");
        param.canClaim = CanClaim();
        param.isOver = IsOver();
        // After a claim, the data is fetched again, which ends in OnDataUpdate.
        param.onClaimCallback = OnClaimDataHandler;
        UIManager.inst.OpenPopup("DoomPlan/DommsdayRewardsPopup", param);
    }

    public bool CanCombine()
    {
        if (_plan != null)
        {
            // Progress 10 with status 0 can combine; progress 9, or status 1, cannot.
            return _plan.Progress >= DoomPlanData.MAX_COUNT && _plan.Status == DoomPlanData.UN_COMBINE;
        }
        return false;
    }

    public void CombineMap()
    {
        _mergePort.SendRequest();
    }

    private void OnClaimDataHandler()
    {
        FetchData();
    }

    public bool ShowIcon()
    {
        long currentStep = Utils.GetGroupQuestCurrentStep();
        // Quest steps 1 to 5 hide the icon; step 0 or any step above 5 falls through to the plan
        // checks.
        if (currentStep > 0 && currentStep <= 5)
        {
            return false;
        }

        if (_plan == null || _plan.Status == DoomPlanData.CLAIM)
        {
            return false;
        }
        return true;
    }

    private void OnLoadDataCallback(object payload)
    {
        // A fresh object is created for each load, so keys missing from the payload leave their
        // fields at 0.
        _plan = new DoomPlanData();
        _plan.Decode(payload);
        if (_openMain)
        {
            UIManager.inst.OpenPopup("DoomPlan/DommsdayPopup", new DoomPlanPopup.Parameter(){autoOpen = _autoOpen, dialos = _dialgos});
            // _openMain is cleared, so later replies, such as the one after a claim, only raise
            // OnDataUpdate.
            _autoOpen = true;
            _openMain = false;
        }
        if (OnDataUpdate != null)
        {
            OnDataUpdate();
        }
    }

    public class DoomPlanData
    {
        private long _progress;

        public const long MAX_COUNT = 10;

        private long _status;

        public const long UN_COMBINE = 0;

        public const long COMBINE = 1;

        public const long CLAIM = 2;

        private bool _isStatueChanged = false;

        public bool IsStatusChanged { get {
                return _isStatueChanged;
            } }

        public void Decode(object org)
        {
            Hashtable data = org as Hashtable;

            if (data != null && data.ContainsKey("progress"))
            {
                DatabaseTools.UpdateData(data, "progress", ref _progress);
            }

            if (data != null && data.ContainsKey("status"))
            {
                // Cleared before each status read, so the flag reflects only this payload's
                // UpdateData result; a payload without a status key leaves the previous flag.
                _isStatueChanged = false;
                if (DatabaseTools.UpdateData(data, "status", ref _status))
                {
                    _isStatueChanged = true;
                }
            }
        }

        public long Progress
        {
            get
            {
                return _progress;
            }
        }

        public long Status
        {
            get
            {
                return _status;
            }
        }

        public float ProgressValue
        {
            get
            {
                // Not clamped: progress 4 gives 0.4, and progress 12 would give 1.2.
                return _progress / (float)MAX_COUNT;
            }
        }

        public string ProgressContent {
            get
            {
                var template = "quest_collect_progress_num";
                // The template gets the count text as its argument, for example 4/10.
                return Utils.XLAT(template, 0, _progress + "/" + MAX_COUNT);
            }
        }
    }
    #endregion
}
