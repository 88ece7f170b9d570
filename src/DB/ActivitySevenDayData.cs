/*
 * Answers whether a chest, a login day or the final reward has been claimed in one activity. The
 * claimed lists are untyped ArrayLists, so each entry is converted with Convert.ToInt64 before
 * comparing, and the final reward counts as claimed when FinalClaimed is above zero.
 */
using System;
using System.Collections;

namespace DB
{
    /// <summary>
    /// The player's state in one seven-day activity: its start, points, and what is claimed.
    /// </summary>
    public class ActivitySevenDayData
    {
        public long StartTime;
        public long Points;
        public ArrayList ClaimedChests = new ArrayList();
        public ArrayList ClaimedLoginDays = new ArrayList();
        public long FinalClaimed;

        public bool IsChestClaimed(long sequence)
        {
            return Contains(ClaimedChests, sequence);
        }

        public bool IsLoginRewardClaimed(long day)
        {
            return Contains(ClaimedLoginDays, day);
        }

        public bool IsFinalRewardClaimed()
        {
            return FinalClaimed > 0;
        }

        private static bool Contains(ArrayList list, long value)
        {
            foreach (object item in list)
            {
                // A boxed int 3 and a boxed long 3 both match 3 here, whatever numeric type the
                // decoder stored.
                if (Convert.ToInt64(item) == value)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
