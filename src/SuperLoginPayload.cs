/*
 * Keeps the server's super login activities, keyed by name, and answers from them whether an
 * activity is open and what state each day's reward is in. Day numbers count whole days from the
 * activity's start_time, starting at 1. ReceiveDailyReward records a claimed day locally, so later
 * state checks see it without a new Decode.
 */
using System;
using System.Collections;

public class SuperLoginPayload
{
    public enum DailyRewardState
    {
        CANT_GET,
        CAN_GET,
        HAS_GOT,
        EXPIRED
    }

    private static SuperLoginPayload _instance;

    private Hashtable _activities = new Hashtable();

    public static SuperLoginPayload Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new SuperLoginPayload();
            }
            return _instance;
        }
    }

    public void Decode(object orgData)
    {
        Hashtable data = orgData as Hashtable;
        // Replaces all activities at once; a non-Hashtable payload clears them.
        _activities = data != null ? data : new Hashtable();
    }

    public bool CanActivityShow(string activityName)
    {
        Hashtable activity = _activities[activityName] as Hashtable;
        long now = NetServerTime.inst.ServerTimestamp;
        long start = 0;
        long end = 0;
        if (activity == null)
        {
            return false;
        }
        DB.DatabaseTools.UpdateData(activity, "start_time", ref start);
        DB.DatabaseTools.UpdateData(activity, "end_time", ref end);
        // An activity is open from start_time inclusive to end_time exclusive.
        return start <= now && now < end;
    }

    public bool HasClaimedRewardToday()
    {
        Hashtable activity = _activities["super_log_in_anniversary_2"] as Hashtable;
        long start = 0;
        // Checks only the anniversary activity named here, for the day number that contains the
        // current server time.
        return activity != null && DB.DatabaseTools.UpdateData(activity, "start_time", ref start)
            && GetDailyRewardState("super_log_in_anniversary_2", (int)((NetServerTime.inst.ServerTimestamp - start) / 86400 + 1)) == DailyRewardState.HAS_GOT;
    }

    public DailyRewardState GetDailyRewardState(string activityName, int day)
    {
        Hashtable activity = _activities[activityName] as Hashtable;
        long start = 0;
        if (activity == null || !DB.DatabaseTools.UpdateData(activity, "start_time", ref start))
        {
            return DailyRewardState.CANT_GET;
        }
        ArrayList got = activity["got"] as ArrayList;
        // This is checked first, so a claimed day reads HAS_GOT even after it has passed. Days are
        // stored as long and ArrayList.Contains compares boxed values, so the cast to long is
        // needed for a match.
        if (got != null && got.Contains((long)day))
        {
            return DailyRewardState.HAS_GOT;
        }
        // For example, with the server time at start plus 2 days and 5 seconds, today is 3: day 3
        // is CAN_GET, day 2 EXPIRED and day 4 CANT_GET.
        long today = (NetServerTime.inst.ServerTimestamp - start) / 86400 + 1;
        if (day == today)
        {
            return DailyRewardState.CAN_GET;
        }
        return day < today ? DailyRewardState.EXPIRED : DailyRewardState.CANT_GET;
    }

    public void ReceiveDailyReward(int day, string activityName, Action<bool, object> callback)
    {
        RequestManager.inst.SendRequest("superLogin:receiveDailyReward", Utils.Hash("activity", activityName, "day", day), (ret, data) =>
        {
            Hashtable activity = _activities[activityName] as Hashtable;
            if (ret && activity != null)
            {
                // On success the day is added to got as a long, creating the list if it is absent,
                // so GetDailyRewardState can match it.
                if (!(activity["got"] is ArrayList))
                {
                    activity["got"] = new ArrayList();
                }
                (activity["got"] as ArrayList).Add((long)day);
            }
            // The callback runs on failure too, and receives the server's result.
            if (callback != null)
            {
                callback(ret, data);
            }
        }, true);
    }
}
