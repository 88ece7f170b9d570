/*
 * Progress of one daily activity: a finished flag, a progress count and an update time.
 */
namespace DB
{
    public class DailyActiveData
    {
        public bool IsFinish;
        public long Progress;
        public long UpdateTime;
    }
}
