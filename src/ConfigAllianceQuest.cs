/*
 * Loads alliance quest rows and exposes them by internal id, both as AllianceQuestInfo and as
 * converted QuestInfo objects. BuildDB parses the table into a public dictionary keyed by internal
 * id and a private one keyed by ID. CreateFakeData can insert a placeholder row under a chosen id,
 * even before BuildDB. GetQuestInfo copies a row's fields into a QuestInfo once and hands back
 * that same cached object on later calls.
 */
using System;
using System.Collections.Generic;
using System.Collections;

public class AllianceQuestInfo
{
    public long internalId;
    [Config(Name = "id")]
    public string ID;
    [Config(Name = "stronghold_level")]
    public int Stronghold_Level;
    [Config(Name = "chance")]
    public float Chance;
    [Config(Name = "description")]
    public string Description;
    [Config(Name = "image")]
    public string Image;
    [Config(Name = "food_payout")]
    public int Food_Payout;
    [Config(Name = "wood_payout")]
    public int Wood_Payout;
    [Config(Name = "ore_payout")]
    public int Ore_Payout;
    [Config(Name = "silver_payout")]
    public int Silver_Payout;
    [Config(Name = "reward_id_1")]
    public long Reward_ID_1;
    [Config(Name = "reward_value_1")]
    public int Reward_Value_1;
    [Config(Name = "alliance_xp")]
    public int Alliance_XP;
    [Config(Name = "player_xp")]
    public int Hero_XP;
    [Config(Name = "honor")]
    public int Alliance_Honor;
    [Config(Name = "fund")]
    public int Alliance_Fund;
    [Config(Name = "duration_time")]
    public int Duration_Time;

    public string Name
    {
        get
        {
            // The name key is the row ID with "_name" appended. For example, ID "q1" looks up
            // "q1_name".
            return I2.Loc.ScriptLocalization.Get(this.ID+"_name", true);
        }
    }

    public string Desc
    {
        get
        {
            return I2.Loc.ScriptLocalization.Get(this.Description, true);
        }
    }
}
public class ConfigAllianceQuest
{
    /// <summary>
    /// This dictionary is keyed by internal id, because Parse writes it through the second out
    /// parameter.
    /// </summary>
    public Dictionary<long, AllianceQuestInfo> datas = null;
    private Dictionary<string, AllianceQuestInfo> dicByUniqueId = null;

    private ConfigParse parse = new ConfigParse();
    /// <summary>
    /// The cache is never emptied by BuildDB, so QuestInfo objects built before a reload are still
    /// returned afterwards.
    /// </summary>
    private Dictionary<long, QuestInfo> cache = new Dictionary<long, QuestInfo>();
    public void BuildDB(object res)
    {
        parse.Parse<AllianceQuestInfo, string>(res as Hashtable, "ID", out dicByUniqueId, out datas);
    }

    public bool Contains(long questId)
    {
        return datas.ContainsKey(questId);
    }

    public AllianceQuestInfo Get(long questId)
    {
        if (!this.Contains(questId))
        {
            return null;
        }
        return datas[questId];
    }

    /// <summary>
    /// Creates the fake data.
    /// </summary>
    /// <param name="questId">Quest identifier.</param>
    public void CreateFakeData(long questId)
    {
        AllianceQuestInfo fake = new AllianceQuestInfo();
        fake.internalId = questId;
        fake.ID = "quest_empire_legend_recruit_1";
        fake.Description = "quest_empire_legend_recruit_1_name";
        fake.Image = "icon_legend";
        fake.Ore_Payout = 1000;
        fake.Duration_Time = 36000;
        fake.Image = "icon_quest_alliance";
        fake.Hero_XP = 1000;
        fake.Alliance_XP = 1000;
        fake.Alliance_Fund = 1000;
        fake.Alliance_Honor = 1000;
        if (datas == null)
        {
            datas = new Dictionary<long, AllianceQuestInfo>();
        }
        if (!datas.ContainsKey(questId))
        {
            datas.Add(questId, fake);
        }
    }

    /// <summary>
    /// Returns null unless the quest is present in datas. Otherwise the result is the one cached
    /// QuestInfo for that id.
    /// </summary>
    public QuestInfo GetQuestInfo(long questId)
    {
        if (!this.Contains(questId))
        {
            return null;
        }

        // The Contains check runs first, so a quest that is no longer in datas returns null even
        // when a cached entry exists.
        if (cache.ContainsKey(questId))
        {
            return cache[questId];
        }
        AllianceQuestInfo data = datas[questId];
        QuestInfo info = new QuestInfo();
        info.Description = data.Description;
        info.ID = data.ID;
        info.internalId = data.internalId;
        info.Image = data.Image;
        info.Food_Payout = data.Food_Payout;
        info.Wood_Payout = data.Wood_Payout;
        info.Ore_Payout = data.Ore_Payout;
        info.Silver_Payout = data.Silver_Payout;
        info.Reward_ID_1 = data.Reward_ID_1;
        info.Reward_Value_1 = data.Reward_Value_1;
        info.Hero_XP = data.Hero_XP;
        info.Alliance_XP = data.Alliance_XP;
        // Alliance_Honor is copied into Honor. Chance and Stronghold_Level are not copied at all.
        info.Honor = data.Alliance_Honor;
        info.Alliance_Fund = data.Alliance_Fund;
        info.Duration_Time = data.Duration_Time;
        // Every converted quest gets this fixed category, whatever its row contains.
        info.Category = "legend_quest";
        cache[questId] = info;
        return info;
    }
}
