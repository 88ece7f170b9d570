/*
 * A timer quest's id, status and job id, plus its reward agent, which is looked up by quest id on
 * each access.
 */
using System.Collections;

namespace DB
{
    public class TimerQuestData : BaseData
    {
        public enum QuestStatus
        {
            STATUS_INACTIVE,
            STATUS_ACTIVE,
            STATUS_FINISHED
        }

        public long questId;
        public QuestStatus status;
        public long jobId;

        public QuestRewardAgent RewardAgent
        {
            get { return Utils.GetRewardAgent(questId); }
        }

        public void Decode(Hashtable data)
        {
            long value = (long)status;
            DatabaseTools.UpdateData(data, "quest_id", ref questId);
            DatabaseTools.UpdateData(data, "job_id", ref jobId);
            DatabaseTools.UpdateData(data, "status", ref value);
            // The cast accepts any number, so a status outside the three members is kept as an
            // unnamed value.
            status = (QuestStatus)value;
        }
    }
}
