/*
 * Keeps daily activity rows keyed by an int "activity_id" and separately tracks the current point
 * total and the list of opened chest ids. Row updates raise onDataSetChanged without arguments,
 * while UpdatePoint, fed by its own reply key, raises onPointChanged once after applying every
 * point row.
 */
using System;
using System.Collections;

namespace DB
{
    /// <summary>
    /// Today's progress of each daily activity ("daily_active"), and the points with the opened
    /// chests ("daily_active_point").
    /// </summary>
    public class DailyActivesDB : DataTable<int, DailyActiveData>
    {
        public int CurrentPoint;
        private ArrayList _openedChests = new ArrayList();

        public event Action onDataSetChanged;
        public event Action onPointChanged;

        public DailyActivesDB() : base("activity_id")
        {
        }

        /// <summary>
        /// Lets callers holding long ids use the int-keyed table.
        /// </summary>
        public DailyActiveData Get(long id)
        {
            return base.Get((int)id);
        }

        public bool IsHadOpen(long rewardId)
        {
            foreach (object id in _openedChests)
            {
                if (Convert.ToInt64(id) == rewardId)
                {
                    return true;
                }
            }
            return false;
        }

        protected override void Decode(DailyActiveData data, Hashtable row)
        {
            DatabaseTools.UpdateData(row, "progress", ref data.Progress);
            DatabaseTools.UpdateData(row, "update_time", ref data.UpdateTime);
            // is_finish is taken only when it is a bool; otherwise the previous flag stays.
            data.IsFinish = row["is_finish"] is bool ? (bool)row["is_finish"] : data.IsFinish;
        }

        protected override void OnUpdated(int key, DailyActiveData data, bool created)
        {
            if (onDataSetChanged != null)
            {
                onDataSetChanged();
            }
        }

        public void UpdatePoint(object orgDatas, long updateTime)
        {
            // A value that is not an ArrayList is treated as empty, so onPointChanged still fires
            // with nothing changed.
            foreach (object row in orgDatas as ArrayList ?? new ArrayList())
            {
                Hashtable ht = row as Hashtable;
                // The point total goes through a long seeded with the current value, then is cast
                // back to int.
                long point = CurrentPoint;
                DatabaseTools.UpdateData(ht, "point", ref point);
                CurrentPoint = (int)point;
                DatabaseTools.UpdateData(ht, "opened", ref _openedChests);
            }
            if (onPointChanged != null)
            {
                onPointChanged();
            }
        }
    }
}
