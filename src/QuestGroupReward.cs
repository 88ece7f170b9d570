/*
 * Builds a quest's group rewards from config; an unknown quest or group gives an empty list.
 */
using System.Collections.Generic;

public class QuestGroupReward
{
    public static List<QuestReward> CreateReward(long questId)
    {
        QuestInfo info = ConfigManager.inst.DB_Quest.GetData(questId);
        QuestGroupInfo group = info == null ? null : ConfigManager.inst.DB_QuestGroup.GetData((long)info.groupId);
        return group == null ? new List<QuestReward>() : group.GetRewards();
    }
}
