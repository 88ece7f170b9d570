/*
 * Initialize loads the state with a getInfo request, and every claim reply refreshes it through
 * the same OnInfo handler. OnInfo writes the fields, rebuilds the lists, then raises
 * OnScoreChanged before OnRewardsChanged. Derived values read this state on demand: RemainTime
 * uses the end time and the server clock, and RedPoint compares chest scores with MaxScore and the
 * claimed list.
 */
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The time-limited goal event: its end, the player's scores and claimed chests (from
/// "TimeLimitedGoal:getInfo" and each claim's reply), and the chests of time_limit_goal_main.
/// </summary>
public class TimeLimitedGoalPayload
{
    private static TimeLimitedGoalPayload _instance;

    public static TimeLimitedGoalPayload Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new TimeLimitedGoalPayload();
            }
            return _instance;
        }
    }

    private long _endTime;
    private ArrayList _claimed = new ArrayList();
    private List<TimeLimitedGoalUIData> _datas = new List<TimeLimitedGoalUIData>();
    private List<TimeLimitedGoalScoreGroupData> _targets = new List<TimeLimitedGoalScoreGroupData>();
    private List<TimeLimitedGoalScoreGroupData> _preTargets = new List<TimeLimitedGoalScoreGroupData>();

    public long MaxScore;
    public long CurrentScore;

    public event Action OnRewardsChanged;
    public event Action<long> OnScoreChanged;

    public long RemainTime
    {
        // Clamped at zero once the end has passed, so IsRunning is false from then on.
        get { return Math.Max(0, _endTime - NetServerTime.inst.ServerTimestamp); }
    }

    public int RedPoint
    {
        get
        {
            int count = 0;
            foreach (TimeLimitGoalMainInfo chest in GetChests())
            {
                // A chest counts once MaxScore reaches its score and it is still unclaimed; for
                // example, chest scores 100 and 300 with MaxScore 250 and nothing claimed give 1.
                if (chest.Score <= MaxScore && !HasClaim(chest.internalId))
                {
                    count++;
                }
            }
            return count;
        }
    }

    public void Initialize()
    {
        MessageHub.inst.GetPortByAction("TimeLimitedGoal:getInfo").SendLoader(null, OnInfo, true, false);
    }

    public bool IsRunning()
    {
        return RemainTime > 0;
    }

    public List<TimeLimitGoalMainInfo> GetChests()
    {
        return ConfigManager.inst.DB_TimeLimitGoalMain.GetChests();
    }

    public bool HasClaim(long chestId)
    {
        foreach (object id in _claimed)
        {
            // Convert.ToInt64 compares by value whatever numeric type the reply stored, such as an
            // int or a long.
            if (Convert.ToInt64(id) == chestId)
            {
                return true;
            }
        }
        return false;
    }

    public List<TimeLimitedGoalUIData> GetData()
    {
        // The lists are returned as stored, and OnInfo clears and refills them in place, so a held
        // reference sees each refresh.
        return _datas;
    }

    public List<TimeLimitedGoalScoreGroupData> GetTargetScoreData()
    {
        return _targets;
    }

    public List<TimeLimitedGoalScoreGroupData> GetPreTargetScoreData()
    {
        return _preTargets;
    }

    public void OnOpenDlg()
    {
        UI.UIManager.inst.OpenDlg("TimeLimitedGoal/TimeLimitedGoalDlg", null, true, true, true);
    }

    public void OnGotoHandler(object data)
    {
        GameEngine.Instance.CurrentGameMode = GameEngine.GameMode.CityMode;
    }

    public void Claim(int rewardIndex)
    {
        // The rewardIndex is sent to the server as reward_id.
        MessageHub.inst.GetPortByAction("TimeLimitedGoal:claim").SendRequest(Utils.Hash("reward_id", rewardIndex), OnInfo, true);
    }

    private void OnInfo(bool ret, object payload)
    {
        Hashtable ht = payload as Hashtable;
        if (!ret || ht == null)
        {
            // A failed or non-Hashtable reply changes nothing and raises no events.
            return;
        }
        DB.DatabaseTools.UpdateData(ht, "end_time", ref _endTime);
        DB.DatabaseTools.UpdateData(ht, "max_score", ref MaxScore);
        DB.DatabaseTools.UpdateData(ht, "current_score", ref CurrentScore);
        DB.DatabaseTools.UpdateData(ht, "claimed", ref _claimed);
        // The scores are rebuilt only when the key is present; otherwise the earlier rows stay.
        if (ht.ContainsKey("scores"))
        {
            _datas.Clear();
            foreach (object row in (ArrayList)ht["scores"])
            {
                _datas.Add(TimeLimitedGoalUIData.Decode(row as Hashtable));
            }
        }
        // targets and pre_targets likewise keep their rows when the reply lacks that list.
        Decode(ht["targets"] as ArrayList, _targets);
        Decode(ht["pre_targets"] as ArrayList, _preTargets);
        if (OnScoreChanged != null)
        {
            OnScoreChanged(CurrentScore);
        }
        if (OnRewardsChanged != null)
        {
            OnRewardsChanged();
        }
    }

    private static void Decode(ArrayList rows, List<TimeLimitedGoalScoreGroupData> list)
    {
        if (rows == null)
        {
            return;
        }
        // A list that is present but empty clears the rows.
        list.Clear();
        foreach (object row in rows)
        {
            list.Add(TimeLimitedGoalScoreGroupData.Decode(row as Hashtable));
        }
    }
}
