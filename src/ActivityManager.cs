/*
 * Singleton holding event state. It asks the server to load the time-limited activities. It reads
 * per-player stored show times for a few event screens. It also keeps the inbound and outbound
 * server relocation data decoded from a server table.
 */
using System.Collections;

/// <summary>
/// The times this device last showed the event screens (the loc_ values).
/// </summary>
public class ActivityManager
{
    private static ActivityManager _instance;

    public static ActivityManager Intance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new ActivityManager();
            }
            return _instance;
        }
    }

    public void LoadTimeLimitActivityData(System.Action callback)
    {
        // The callback runs only when the load succeeds; a failed load calls nothing back.
        MessageHub.inst.GetPortByAction("Activity:loadTimeLimitActivity").SendLoader(null, delegate(bool ret, object data)
        {
            if (ret && callback != null)
            {
                callback();
            }
        }, true, false);
    }

    public long loc_secondAnniversaryCalendarTime
    {
        // Each time is an int stored per uid and widened to long; a value never stored reads as 0.
        get { return PlayerPrefsEx.GetIntByUid("second_anniversary_calendar", 0); }
    }

    public long loc_knightShowTime
    {
        get { return PlayerPrefsEx.GetIntByUid("activity_kngith_start_show_time", 0); }
    }

    public long loc_monthlySpecialTime
    {
        get { return PlayerPrefsEx.GetIntByUid("monthly_special_show_time", 0); }
    }

    public ServerRelocationActivityData InRelocationData = new ServerRelocationActivityData();

    public ServerRelocationActivityData OutRelocationData = new ServerRelocationActivityData();

    public void Decode(object orgData)
    {
        Hashtable data = orgData as Hashtable;
        // A payload that is not a table leaves both relocation records as they were.
        if (data != null)
        {
            InRelocationData.Decode(data["relocation_in"]);
            OutRelocationData.Decode(data["relocation_out"]);
        }
    }
}
