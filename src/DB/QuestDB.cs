/*
 * Holds quests by id and derives ranked views from them. Empire quests are group 0, type 1 or 2
 * and not claimed; they are ranked by priority then id, the first is the recommendation and the
 * rest form the common list. Group quests belong to the smallest positive group id present, and
 * the group counts as complete once none of its quests is still accepted. Server rows add, update
 * or remove quests and raise the matching event.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace DB
{
    public class QuestDB
    {
        public const string KEY = "quest";

        /// <summary>
        /// Sorted by quest id, so every scan below visits quests in ascending id order.
        /// </summary>
        private SortedDictionary<long, QuestData2> _datas = new SortedDictionary<long, QuestData2>();

        public event Action<long> onDataChanged;
        public event Action<long> onDataRemoved;

        public QuestData2 Get(long questId)
        {
            QuestData2 data;
            _datas.TryGetValue(questId, out data);
            return data;
        }

        public QuestData2 RecommendQuest
        {
            get
            {
                List<QuestData2> quests = EmpireQuests();
                // Null when no empire quest is open.
                return quests.Count > 0 ? quests[0] : null;
            }
        }

        public List<QuestData2> CommonQuests
        {
            get
            {
                List<QuestData2> quests = EmpireQuests();
                if (quests.Count > 0)
                {
                    // Each call builds a fresh list, so removing the recommended quest never
                    // touches the store; a single open quest yields an empty list.
                    quests.RemoveAt(0);
                }
                return quests;
            }
        }

        public List<QuestData2> GroupQuests
        {
            get
            {
                long groupId = CurrentGroupQuestID;
                List<QuestData2> quests = new List<QuestData2>();
                foreach (QuestData2 quest in _datas.Values)
                {
                    // The groupId > 0 test makes the list empty when no quest belongs to a group.
                    if (quest.Info != null && quest.Info.groupId == groupId && groupId > 0)
                    {
                        quests.Add(quest);
                    }
                }
                return quests;
            }
        }

        public long CurrentGroupQuestID
        {
            get
            {
                long groupId = 0;
                foreach (QuestData2 quest in _datas.Values)
                {
                    // Keeps the smallest positive group id: groups 7, 0 and 3 give 3, and the
                    // result is 0 when no quest has a group.
                    if (quest.Info != null && quest.Info.groupId > 0 && (groupId == 0 || quest.Info.groupId < groupId))
                    {
                        groupId = quest.Info.groupId;
                    }
                }
                return groupId;
            }
        }

        public QuestGroupInfo CurrentQuestGroup
        {
            get
            {
                long groupId = CurrentGroupQuestID;
                return groupId > 0 ? ConfigManager.inst.DB_QuestGroup.GetData(groupId) : null;
            }
        }

        public bool IsGroupQuestsComplete()
        {
            List<QuestData2> quests = GroupQuests;
            // An empty group is never reported complete.
            return quests.Count > 0 && quests.TrueForAll(quest => quest.Status != (int)Quest_Status.accepted);
        }

        public int CompletedCount
        {
            get
            {
                int count = 0;
                foreach (QuestData2 quest in _datas.Values)
                {
                    // Counts only quests whose status is finished, across every group.
                    if (quest.Status == (int)Quest_Status.finished)
                    {
                        count++;
                    }
                }
                return count;
            }
        }

        private List<QuestData2> EmpireQuests()
        {
            List<QuestData2> quests = new List<QuestData2>();
            foreach (QuestData2 quest in _datas.Values)
            {
                if (quest.Info != null && quest.Info.groupId == 0 && (quest.Type == 1 || quest.Type == 2) && quest.Status != (int)Quest_Status.claimed)
                {
                    quests.Add(quest);
                }
            }
            // For example, priority and id pairs (2,10), (1,20) and (1,5) sort to (1,5), (1,20),
            // (2,10).
            quests.Sort((a, b) => a.Info.Priority != b.Info.Priority ? a.Info.Priority.CompareTo(b.Info.Priority) : a.QuestID.CompareTo(b.QuestID));
            return quests;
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
                Hashtable hashtable = row as Hashtable;
                long questId;
                // Rows that are not tables, lack quest_id or carry 0 as quest_id are skipped.
                if (hashtable == null || !DatabaseTools.UpdateData(hashtable, "quest_id", out questId))
                {
                    continue;
                }
                QuestData2 data = Get(questId);
                if (data == null)
                {
                    data = new QuestData2();
                    _datas.Add(questId, data);
                }
                // New quests are stored before decoding, and onDataChanged fires for new and
                // existing quests alike.
                data.Decode(hashtable);
                if (onDataChanged != null)
                {
                    onDataChanged(questId);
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
                // onDataRemoved fires only for ids that were actually stored.
                if (DatabaseTools.UpdateData(row, "quest_id", out questId) && _datas.Remove(questId) && onDataRemoved != null)
                {
                    onDataRemoved(questId);
                }
            }
        }
    }
}
