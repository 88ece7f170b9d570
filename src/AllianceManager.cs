/*
 * Tracks the local player's alliance and keeps the alliance package manager running only while
 * that id is positive. Initialize takes a snapshot of the id and subscribes to user-data changes.
 * OnUserDataChanged then compares each change to the player's own row against that snapshot. On a
 * change it tears down and raises onLeave before it sets up and raises onJoin. Accepting or
 * denying an application is one request sent to one of two actions.
 */
using System;
using System.Collections;
using DB;

public class AllianceManager
{
    private static AllianceManager _instance;

    private long _allianceId;

    public event Action onJoin;
    public event Action onLeave;

    public static AllianceManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new AllianceManager();
            }
            return _instance;
        }
    }

    public ActiveRecommendationType ActiveRecommendationType
    {
        get { return ActiveRecommendationType.Alliance; }
    }

    public void Initialize()
    {
        // Removing the handler before adding it keeps a single subscription, however often
        // Initialize is called.
        DBManager.inst.DB_User.onDataChanged -= OnUserDataChanged;
        // The package manager is disposed on every call, so re-initializing from any state starts
        // fresh.
        AlliancePackageManager.Instance.Dispose();
        _allianceId = PlayerData.inst.allianceId;
        DBManager.inst.DB_User.onDataChanged += OnUserDataChanged;
        if (_allianceId > 0)
        {
            AlliancePackageManager.Instance.Initialize();
        }
    }

    public void AcceptOrDenyApplication(long allianceId, long uid, bool accept, Action<bool, object> callback)
    {
        Hashtable postData = new Hashtable();
        postData["alliance_id"] = allianceId;
        postData["uid"] = uid;
        MessageHub.inst.GetPortByAction(accept ? "Alliance:acceptApplication" : "Alliance:denyApplication").SendRequest(postData, callback, true);
    }

    private void OnUserDataChanged(long uid)
    {
        long allianceId = PlayerData.inst.allianceId;
        // Changes to other users, or changes that keep the same alliance id, are ignored.
        if (uid != PlayerData.inst.uid || allianceId == _allianceId)
        {
            return;
        }
        // A direct switch from alliance 5 to alliance 7 runs both branches: Dispose and onLeave
        // for 5, then Initialize and onJoin for 7.
        if (_allianceId > 0)
        {
            _allianceId = 0;
            AlliancePackageManager.Instance.Dispose();
            if (onLeave != null)
            {
                onLeave();
            }
        }
        _allianceId = allianceId;
        if (allianceId > 0)
        {
            AlliancePackageManager.Instance.Initialize();
            if (onJoin != null)
            {
                onJoin();
            }
        }
    }
}
