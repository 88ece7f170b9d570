/*
 * Loads main quest group rows with the same row handling as ConfigQuest, but into
 * QuestGroupMainInfo, a QuestInfo subclass that adds nothing. BuildDB reads a subset of the quest
 * columns. dialogue_id, quests_group_id, action_param and the two *_new columns are never read, so
 * DialogueId, groupId, animationParam and the new end image and text keep their defaults.
 * GetDialogues on these rows therefore returns an empty list. PushData keeps the first row per
 * internal id, indexes its string ID and registers it with ConfigManager.inst. Lookups by internal
 * id or string ID return null when absent, with no fallback to other tables.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;

/// <summary>
/// Adds no members; every field and helper is inherited from QuestInfo, giving this table's entries
/// their own type.
/// </summary>
public class QuestGroupMainInfo : QuestInfo
{
}

public class ConfigQuestGroupMain {

    /// <summary>
    /// Public, so entries written outside PushData skip dicByUniqueId and the ConfigManager
    /// registration.
    /// </summary>
    public Dictionary<long, QuestGroupMainInfo> datas;
    /// <summary>
    /// String ID to internal id; the first row with a given ID keeps the mapping.
    /// </summary>
    Dictionary<string, long> dicByUniqueId;

    public ConfigQuestGroupMain()
    {
        datas = new Dictionary<long, QuestGroupMainInfo>();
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
        // The gold payout comes from the column named "gold", and Hero_XP below from "player_xp".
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
        int formula_index = ConfigManager.GetIndex(headers, "formula");
        int value_index = ConfigManager.GetIndex(headers, "value");
        // name_index and name_id_index both resolve loc_name_id, so Name and Loc_Name get the same
        // value.
        int name_id_index = ConfigManager.GetIndex(headers, "loc_name_id");
        int desc_id_index = ConfigManager.GetIndex(headers, "loc_description_id");

        int background_image_index = ConfigManager.GetIndex(headers, "end_background_image");
        int desc_index = ConfigManager.GetIndex(headers, "end_description");

        // The headers entry is removed from the caller's table, so a second BuildDB on the same
        // table stops at the headers check.
        hashtable.Remove("headers");
        foreach (object key in hashtable.Keys)
        {
            // A fresh object per key; TryParse writes internalId into it, and a non-numeric key
            // drops it.
            QuestGroupMainInfo data = new QuestGroupMainInfo();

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
            data.normalChance = ConfigManager.GetDouble(row, normalChance_index);
            data.refreshChance = ConfigManager.GetDouble(row, refreshChance_index);
            data.LinkHudId = ConfigManager.GetInt(row, linkId_index);
            data.Loc_Name = ConfigManager.GetString(row, name_id_index);
            data.Loc_Desc = ConfigManager.GetString(row, desc_id_index);
            data.endBackgroundImage = ConfigManager.GetString(row, background_image_index);
            data.endDescription = ConfigManager.GetString(row, desc_index);
            // Rows whose internal id is already stored are dropped by PushData.
            PushData(data.internalId, data.ID, data);
        }
    }

    public Dictionary<long, QuestGroupMainInfo>.ValueCollection Values
    {
        get { return datas.Values; }
    }

    void PushData(long internalId, string uniqueId, QuestGroupMainInfo data)
    {
        // First row per internal id wins; a later duplicate is not stored, indexed or registered.
        if (!datas.ContainsKey(internalId))
        {
            datas.Add(internalId, data);
            // A repeated string ID keeps pointing at the first internal id that used it.
            if (!dicByUniqueId.ContainsKey(uniqueId))
            {
                dicByUniqueId.Add(uniqueId, internalId);
            }

            // Each stored row is also registered with ConfigManager.inst under its internal id.
            ConfigManager.inst.AddData(internalId, data);
        }

    }

    /// <summary>
    /// Unlike ConfigQuestGroup.Clear, the dictionaries are emptied but kept, so lookups after Clear
    /// return null instead of failing.
    /// </summary>
    public void Clear()
    {
        datas.Clear();
        dicByUniqueId.Clear();
    }

    public QuestGroupMainInfo GetData(long internalId)
    {
        // No fallback to the alliance quest table, unlike ConfigQuest.GetData(long).
        return datas.ContainsKey(internalId) ? datas[internalId] : null; ;

    }
    public QuestGroupMainInfo GetData(string uniqueId)
    {
        // Two-step lookup, string ID to internal id and then to the row; null when the ID is
        // unknown.
        return dicByUniqueId.ContainsKey(uniqueId) ? datas[dicByUniqueId[uniqueId]] : null;
    }
}
