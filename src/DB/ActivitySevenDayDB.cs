/*
 * Decodes the player's seven-day activity rows onto ActivitySevenDayData through the DataTable
 * base and raises onDataChanged with the row object after every create or update. Removals raise
 * nothing, since OnRemoved keeps the base's empty body.
 */
using System;
using System.Collections;

namespace DB
{
    /// <summary>
    /// The player's seven-day activities ("activity_seven_day"), by activity id.
    /// </summary>
    public class ActivitySevenDayDB : DataTable<long, ActivitySevenDayData>
    {
        public event Action<object> onDataChanged;

        public ActivitySevenDayDB() : base("activity_id")
        {
        }

        protected override void Decode(ActivitySevenDayData data, Hashtable row)
        {
            DatabaseTools.UpdateData(row, "start_time", ref data.StartTime);
            DatabaseTools.UpdateData(row, "points", ref data.Points);
            DatabaseTools.UpdateData(row, "claimed_chests", ref data.ClaimedChests);
            DatabaseTools.UpdateData(row, "claimed_login_days", ref data.ClaimedLoginDays);
            DatabaseTools.UpdateData(row, "final_claimed", ref data.FinalClaimed);
        }

        protected override void OnUpdated(long key, ActivitySevenDayData data, bool created)
        {
            // Listeners receive only the data, typed as object; the key and the created flag are
            // not passed on.
            if (onDataChanged != null)
            {
                onDataChanged(data);
            }
        }
    }
}
