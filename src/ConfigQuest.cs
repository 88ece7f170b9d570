/*
 * Loads quest rows into QuestInfo objects and serves them by internal id, by string ID or by
 * group. QuestInfo carries a row's raw columns plus small derived views: a dialogue list,
 * comma-split animation parameters, texture paths under Texture/STATIC_TEXTURE/ and end
 * descriptions passed through Utils.XLAT. ConfigQuest.BuildDB resolves column positions from the
 * headers list, builds one QuestInfo per numeric row key and hands it to PushData. PushData keeps
 * the first row per internal id, indexes its string ID and registers it with ConfigManager.inst.
 * GetData by internal id falls back to ConfigManager.inst.DB_AllianceQuest when the id is not
 * loaded here.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using UnityEngine;

/// <summary>
/// One quest row; ConfigQuestGroupMain uses it as a base class with no added members and fills
/// fewer of these fields.
/// </summary>
public class QuestInfo
{
    /// <summary>
    /// Numeric row key, parsed in BuildDB and used as the key in ConfigQuest.datas.
    /// </summary>
    public long internalId;
    public string ID;
    public int Type;
    public int Priority;
    public string Prerequisite;
    public string Image;
    public string Category;
    public int Quality;

    /// <summary>
    /// BuildDB does not fill this list.
    /// </summary>
    public List<Requirement> requirements;
    public int Food_Payout;
    public int Wood_Payout;
    public int Ore_Payout;
    public int Silver_Payout;
    public int Gold_PayOut;
    public long Reward_ID_1;
    public int Reward_ID_2;
    public int Reward_Value_1;
    public int Reward_Value_2;
    public int DailyStreak;
    public bool Visible;
    public string Name;
    public string Brief;
    public string Description;
    public int LinkHudId;
    public long DialogueId;
    public int power;
    public double normalChance;
    public double refreshChance;
    public string Formula;
    public int Value;
    public string Loc_Name;
    public string Loc_Desc;
    public string endBackgroundImage;
    public string endDescription;

    public string animationParam;
    public string endBackgroundImageNew;
    public string endDescriptionNew;
    public int groupId;

    /// <summary>
    /// Hero_XP is read from the player_xp column; Honor, Alliance_XP, Alliance_Fund and
    /// Duration_Time are not set by BuildDB.
    /// </summary>
    public int Hero_XP;
    public int Honor;
    public int Alliance_XP;
    public int Alliance_Fund;
    public int Duration_Time;

    /// <summary>
    /// Gives zero or one entry: DialogueId only when it is positive, so 0 or a negative value
    /// yields an empty list.
    /// </summary>
    public List<long> GetDialogues()
    {
        var list = new List<long>();
        if (DialogueId > 0)
        {
            list.Add(DialogueId);
        }
        return list;
    }
    public enum RequirementType
    {
        event_building_built,           //building upgrade
        pve,                            //pve
        event_unit_trained,             //train
        timer,                          //timer
        player,                         //player level upgrade
        resource,                       //resource
        alliance,                       //join alliance
        event_research_finished,        //research
        daily,
        alliance_point,                 //alliance courage points
        daily_point,                    //daily courage points
        event_march,
        event_alliance_joined,
        event_unit_killed,
        event_pve,
    }

    /// <summary>
    /// these cat are refered by excel; 
    /// QuestCategory in quest.excel dont match Cat. 
    /// they are two seperate thing, dont relate them.
    /// </summary>
    public enum Cat
    {
        Build = 0,
        March = 1,
        Train = 2,
        Research = 3,
        Daily = 4,
        Alliance = 5,
        PVE = 6,
        PVP = 7,
        Resource = 8,
        COUNT = 9
    }

    public class Requirement
    {
        public RequirementType Requirement_Type;
        public string Requirement_ID;
        public int Requirement_Value;
    }


    /// <summary>
    /// Splits on commas with no trimming: "a,b" gives two entries, null gives an empty array, and
    /// an empty string gives one empty entry.
    /// </summary>
    public string[] AnimationParams
    {
        get
        {
            if (animationParam != null)
            {
                return animationParam.Split(',');
            }
            else
            {
                return new string[0];
            }
        }
    }

    /// <summary>
    /// Concatenation keeps the prefix even when the image name is null, giving just
    /// "Texture/STATIC_TEXTURE/".
    /// </summary>
    public string EndBackgroundImagePath
    {
        get { return "Texture/STATIC_TEXTURE/" + endBackgroundImage; }
    }

    public string EndBackgroundImagePathNew
    {
        get { return "Texture/STATIC_TEXTURE/" + endBackgroundImageNew; }
    }

    public string LocEndDesc
    {
        // Unlike QuestGroupInfo.LocalDesc, no empty check is made before Utils.XLAT.
        get { return Utils.XLAT(endDescription); }
    }

    public string LocEndDescNew
    {
        get { return Utils.XLAT(endDescriptionNew); }
    }
}

public class ConfigQuest {

    /// <summary>
    /// Public, so entries written outside PushData skip dicByUniqueId and the ConfigManager
    /// registration.
    /// </summary>
    public Dictionary<long, QuestInfo> datas;
    /// <summary>
    /// String ID to internal id; the first row with a given ID keeps the mapping.
    /// </summary>
    Dictionary<string, long> dicByUniqueId;

    public ConfigQuest()
    {
        datas = new Dictionary<long, QuestInfo>();
        dicByUniqueId = new Dictionary<string, long>();
    }

    public void BuildDB(System.Object res)
    {
        Hashtable hashtable = res as Hashtable;
        if (hashtable == null)
        {
            D.error("The Config({0}) load error ; res is not a hashtable or not exsit", GetType());
            return;
        }
        ArrayList headers = hashtable["headers"] as ArrayList;
        if (headers == null)
        {
            D.error("The Config({0}) load error ; headers is not a hashtable or not exsit", GetType());
            return;
        }

        // Column positions are resolved once from the headers list and reused for every row.
        int id_index = ConfigManager.GetIndex(headers, "id");
        int type_index = ConfigManager.GetIndex(headers, "type");
        int priority_index = ConfigManager.GetIndex(headers, "priority");
        int image_index = ConfigManager.GetIndex(headers, "image");
        int category_index = ConfigManager.GetIndex(headers, "category");
        int quality_index = ConfigManager.GetIndex(headers, "quality");
        int food_payout_index = ConfigManager.GetIndex(headers, "food_payout");
        int wood_payout_index = ConfigManager.GetIndex(headers, "wood_payout");
        int ore_payout_index = ConfigManager.GetIndex(headers, "ore_payout");
        int silvar_payout_index = ConfigManager.GetIndex(headers, "silver_payout");
        // The gold payout comes from the column named "gold", not "gold_payout".
        int gold_payout_index = ConfigManager.GetIndex(headers, "gold");
        int reward_1_index = ConfigManager.GetIndex(headers, "reward_id_1");
        int reward_2_index = ConfigManager.GetIndex(headers, "reward_id_2");
        int value_1_index = ConfigManager.GetIndex(headers, "reward_value_1");
        int value_2_index = ConfigManager.GetIndex(headers, "reward_value_2");
        int hero_xp_index = ConfigManager.GetIndex(headers, "player_xp");
        int visible_index = ConfigManager.GetIndex(headers, "visible");
        int name_index = ConfigManager.GetIndex(headers, "loc_name_id");
        int power_index = ConfigManager.GetIndex(headers, "power");
        int normalChance_index = ConfigManager.GetIndex(headers, "normal_chance");
        int refreshChance_index = ConfigManager.GetIndex(headers, "refresh_chance");
        int dailyStreak_index = ConfigManager.GetIndex(headers, "daily_streak");
        int linkId_index = ConfigManager.GetIndex(headers, "goto_id");
        int formula_index=ConfigManager.GetIndex(headers, "formula");
        int value_index = ConfigManager.GetIndex(headers, "value");
        // name_index and name_id_index both resolve the loc_name_id column, so Name and Loc_Name
        // get the same value.
        int name_id_index = ConfigManager.GetIndex(headers, "loc_name_id");
        int desc_id_index = ConfigManager.GetIndex(headers, "loc_description_id");
        int quest_group_id_index = ConfigManager.GetIndex(headers, "quests_group_id");
        int dialogue_id_index = ConfigManager.GetIndex(headers, "dialogue_id");
        int background_image_index = ConfigManager.GetIndex(headers, "end_background_image");
        int desc_index = ConfigManager.GetIndex(headers, "end_description");
        int param_index = ConfigManager.GetIndex(headers, "action_param");

        int background_image_index2 = ConfigManager.GetIndex(headers, "end_background_image_new");
        int desc_index2 = ConfigManager.GetIndex(headers, "end_description_new");

        // The headers entry is removed from the caller's table so only data rows are walked; a
        // second BuildDB on the same table stops at the headers check.
        hashtable.Remove("headers");
        foreach (object key in hashtable.Keys)
        {
            // A fresh QuestInfo per key; TryParse writes internalId straight into it, and on
            // failure the object is dropped.
            QuestInfo data = new QuestInfo();

            if (!long.TryParse(key.ToString(), out data.internalId))
            {
                continue;
            }

            ArrayList row = hashtable[key] as ArrayList;
            if (row == null)
            {
                continue;
            }

            data.ID = ConfigManager.GetString(row, id_index);
            data.Type = ConfigManager.GetInt(row, type_index);
            data.Priority = ConfigManager.GetInt(row, priority_index);
            data.Image = ConfigManager.GetString(row, image_index);
            data.Category = ConfigManager.GetString(row, category_index);
            data.Quality = ConfigManager.GetInt(row, quality_index);

            data.DailyStreak = ConfigManager.GetInt(row, dailyStreak_index);

            data.Formula = ConfigManager.GetString(row, formula_index);
            data.Value = ConfigManager.GetInt(row, value_index);

            data.Food_Payout = ConfigManager.GetInt(row, food_payout_index);
            data.Wood_Payout = ConfigManager.GetInt(row, wood_payout_index);
            data.Ore_Payout = ConfigManager.GetInt(row, ore_payout_index);
            data.Silver_Payout = ConfigManager.GetInt(row, silvar_payout_index);

            data.Reward_ID_1 = ConfigManager.GetInt(row, reward_1_index);
            data.Reward_ID_2 = ConfigManager.GetInt(row, reward_2_index);
            data.Reward_Value_1 = ConfigManager.GetInt(row, value_1_index);
            data.Reward_Value_2 = ConfigManager.GetInt(row, value_2_index);
            data.Hero_XP = ConfigManager.GetInt(row, hero_xp_index);
            data.Visible = ConfigManager.GetBool(row, visible_index);
            data.Name = ConfigManager.GetString(row, name_index);
            data.Gold_PayOut = ConfigManager.GetInt(row, gold_payout_index);
            data.power = ConfigManager.GetInt(row, power_index);
            // Both chances are read as doubles with no range check here.
            data.normalChance = ConfigManager.GetDouble(row, normalChance_index);
            data.refreshChance = ConfigManager.GetDouble(row, refreshChance_index);
            data.LinkHudId = ConfigManager.GetInt(row, linkId_index);
            // DialogueId feeds GetDialogues, which ignores values of 0 or below.
            data.DialogueId = ConfigManager.GetInt(row, dialogue_id_index);
            data.Loc_Name = ConfigManager.GetString(row, name_id_index);
            data.Loc_Desc = ConfigManager.GetString(row, desc_id_index);
            data.groupId = ConfigManager.GetInt(row, quest_group_id_index);
            data.endBackgroundImage = ConfigManager.GetString(row, background_image_index);
            data.endDescription = ConfigManager.GetString(row, desc_index);
            data.animationParam = ConfigManager.GetString(row, param_index);
            data.endBackgroundImageNew = ConfigManager.GetString(row, background_image_index2);
            data.endDescriptionNew = ConfigManager.GetString(row, desc_index2);
            // A row whose internal id is already present is dropped by PushData.
            PushData(data.internalId, data.ID, data);
        }
    }

    public Dictionary<long, QuestInfo>.ValueCollection Values
    {
        get { return datas.Values; }
    }

    void PushData(long internalId, string uniqueId, QuestInfo data)
    {
        // First row per internal id wins; a later duplicate is not stored, indexed or registered.
        if (!datas.ContainsKey(internalId))
        {
            datas.Add(internalId, data);
            // A second internal id with the same string ID is stored, but GetData(string) still
            // resolves to the first.
            if (!dicByUniqueId.ContainsKey(uniqueId))
            {
                dicByUniqueId.Add(uniqueId, internalId);
            }

            // Each stored row is also registered with ConfigManager.inst under the same internal
            // id.
            ConfigManager.inst.AddData(internalId, data);
        }

    }

    public void Clear()
    {
        if (datas != null)
            datas.Clear();
        if (dicByUniqueId != null)
            dicByUniqueId.Clear();
    }

    public QuestInfo GetData(long internalId)
    {
        if (datas.ContainsKey(internalId))
        {
            return datas[internalId];
        }
        // Ids missing here are looked up in the alliance quest table, so the result may come from
        // ConfigManager.inst.DB_AllianceQuest rather than datas.
        if (ConfigManager.inst.DB_AllianceQuest.Contains(internalId))
        {
            return ConfigManager.inst.DB_AllianceQuest.GetQuestInfo(internalId);
        }
        return null;
    }
    public QuestInfo GetData(string uniqueId)
    {
        // No fallback here: string lookups only see rows loaded by this BuildDB.
        return dicByUniqueId.ContainsKey(uniqueId) ? datas[dicByUniqueId[uniqueId]] : null;
    }
    public List<QuestInfo> GetDatas(long groupId)
    {
        var list = new List<QuestInfo>();
        // Linear scan over every row; the list follows Dictionary enumeration order, which is not
        // guaranteed.
        foreach (var item in datas)
        {
            if (item.Value.groupId == groupId)
            {
                list.Add(item.Value);
            }
        }
        return list;
    }
}
