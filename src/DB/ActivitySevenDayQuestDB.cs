/*
 * Keeps seven-day task rows keyed by their string "id" column, decoded in place by the DataTable
 * base, and raises onDataChanged with the row after each create or update. Get finds a task by
 * activity, quest and day through a linear scan of all rows, independent of the string key.
 */
using System;
using System.Collections;

namespace DB
{
    /// <summary>
    /// The player's seven-day tasks ("activity_seven_day_quest"), one row a task and day.
    /// </summary>
    public class ActivitySevenDayQuestDB : DataTable<string, ActivitySevenDayQuestData>
    {
        public event Action<object> onDataChanged;

        public ActivitySevenDayQuestDB() : base("id")
        {
        }

        public ActivitySevenDayQuestData Get(long activityId, long questId, long day)
        {
            // Returns the first match in dictionary order, or null; rows sharing the same
            // activity, quest and day under different ids are not told apart.
            foreach (ActivitySevenDayQuestData data in Datas.Values)
            {
                if (data.ActivityId == activityId && data.QuestId == questId && data.Day == day)
                {
                    return data;
                }
            }
            return null;
        }

        protected override void Decode(ActivitySevenDayQuestData data, Hashtable row)
        {
            DatabaseTools.UpdateData(row, "activity_id", ref data.ActivityId);
            DatabaseTools.UpdateData(row, "quest_id", ref data.QuestId);
            DatabaseTools.UpdateData(row, "day", ref data.Day);
            DatabaseTools.UpdateData(row, "status", ref data.Status);
            DatabaseTools.UpdateData(row, "progress", ref data.Progress);
            DatabaseTools.UpdateData(row, "goal", ref data.Goal);
        }

        protected override void OnUpdated(string key, ActivitySevenDayQuestData data, bool created)
        {
            if (onDataChanged != null)
            {
                onDataChanged(data);
            }
        }
    }
}
