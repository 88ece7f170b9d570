/*
 * Tracks timer quests by id in ascending order. It merges server rows into existing entries and
 * drops removed ids. Entries can also be created locally with a chosen status, and no events are
 * raised.
 */
using System.Collections;
using System.Collections.Generic;

namespace DB
{
    public class TimerQuestDB
    {
        public const string KEY = "timer_quest";

        private SortedDictionary<long, TimerQuestData> _datas = new SortedDictionary<long, TimerQuestData>();

        public TimerQuestData Get(long questId)
        {
            TimerQuestData data;
            _datas.TryGetValue(questId, out data);
            return data;
        }

        public List<long> GetTotalQuests()
        {
            // Returns a copy, so callers may change it without touching the store.
            return new List<long>(_datas.Keys);
        }

        public void CreateFakeData(long questId, TimerQuestData.QuestStatus status)
        {
            TimerQuestData data = new TimerQuestData();
            data.questId = questId;
            data.status = status;
            // Overwrites any entry already held for the id, and jobId stays 0.
            _datas[questId] = data;
        }

        public void UpdateDatas(object orgDatas, long updateTime)
        {
            ArrayList rows = orgDatas as ArrayList;
            if (rows == null)
            {
                return;
            }
            foreach (object row in rows)
            {
                long questId;
                // Rows with a missing quest_id or a quest_id of 0 are skipped.
                if (DatabaseTools.UpdateData(row, "quest_id", out questId))
                {
                    TimerQuestData data = Get(questId) ?? new TimerQuestData();
                    // The cast holds because the object overload only succeeds on a Hashtable.
                    data.Decode((Hashtable)row);
                    _datas[questId] = data;
                }
            }
        }

        public void RemoveDatas(object orgDatas, long updateTime)
        {
            ArrayList rows = orgDatas as ArrayList;
            if (rows == null)
            {
                return;
            }
            foreach (object row in rows)
            {
                long questId;
                if (DatabaseTools.UpdateData(row, "quest_id", out questId))
                {
                    // Ids that are not stored are ignored.
                    _datas.Remove(questId);
                }
            }
        }
    }
}
