/*
 * Holds one quest's server state: its id and status. The config info, type, group and rewards are
 * derived from that id on each read. Decode updates the fields from a server table, and Claim
 * marks the quest as claimed locally.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DB;

public class QuestData2 : BaseData
{
    public long QuestID;
    private Quest_Status _status;

    public int Status
    {
        get { return (int)_status; }
    }

    /// <summary>
    /// Looked up through the quest manager on every read, with the id narrowed to int.
    /// </summary>
    public QuestInfo Info
    {
        get { return PlayerData.inst.QuestManager.GetData((int)QuestID); }
    }

    public int Type
    {
        get { return Info == null ? 0 : Info.Type; }
    }

    public QuestGroupInfo QuestGroup
    {
        // A group id of zero or less means no group, and the result is null.
        get { return Info == null || Info.groupId <= 0 ? null : ConfigManager.inst.DB_QuestGroup.GetData((long)Info.groupId); }
    }

    public QuestRewardAgent RewardAgent
    {
        get { return Utils.GetRewardAgent(QuestID); }
    }

    public List<QuestReward> Rewards
    {
        // Builds a new list on each call, so callers can change it freely.
        get { return new List<QuestReward>(RewardAgent.Rewards); }
    }

    public void Claim()
    {
        _status = Quest_Status.claimed;
    }

    public void Decode(Hashtable data)
    {
        DatabaseTools.UpdateData(data, "quest_id", ref QuestID);
        // The status changes only when the key is present. Enum.Parse accepts a name or a number,
        // such as "claimed" or "2", and throws on any other text.
        if (data["status"] != null)
        {
            _status = (Quest_Status)Enum.Parse(typeof(Quest_Status), data["status"].ToString());
        }
    }
}
