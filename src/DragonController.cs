/*
 * Front end for dragon actions and skill queries. It owns a DragonAPI and fills in the player's
 * uid and city id before forwarding requests. Skill data is read from the player database and from
 * static config. The constructor links the API back to this controller, and Init must run before
 * any request because it creates the API's ports.
 */
using System.Collections.Generic;
using UnityEngine;
using DB;
using System;

public class DragonController
{
    public const string DARK_ICON_PATH = "Texture/Dragon/icon_dragon_power_dark";
    public const string LIGHT_ICON_PATH = "Texture/Dragon/icon_dragon_power_light";

    public DragonController(DragonAPI api)
    {
        this.API = api;

        api.parent = this;
    }

    public DragonAPI API { get; private set; }

    public void Init()
    {
        API.Initialize();
    }

    public void Dispose()
    {
    }

    public void CollectDragon(long building_id, Action<object> callBack = null)
    {
        API.CollectDragon(PlayerData.inst.uid, CityManager.inst.GetCityID(), building_id, callBack);
    }

    public void RenameDragon(string name, Action<object> callBack = null)
    {
        API.RenameDragon(PlayerData.inst.uid, name, callBack);
    }

    public void ClaimDragonLevelup(int level)
    {
        API.ClaimLevelUp(PlayerData.inst.uid, level);
    }

    public void UpgradeSkill(long skillID, Action<object> callBack = null)
    {
        API.UpgradeSkill(PlayerData.inst.uid, skillID, callBack);
    }

    public void RetSkill(long skillID, Action<object> callBack = null)
    {
        API.RetSkill(skillID, callBack);
    }

    /// <summary>
    /// Returns the highest level among the group's skills, skipping any whose CanLearn is false
    /// unless all is true; a null list or no match gives 0. Example: levels 1, 3 and 2, with level
    /// 3 not learnable and all false, gives 2.
    /// </summary>
    public int GetTopLevelofGroup(long groupID, bool all = false)
    {
        int level = 0;
        List<long> result = DBManager.inst.DB_DragonSkill.GetSkillDataByGroupId(groupID);
        if (result == null)
            return 0;
        for (int i = 0; i < result.Count; i++)
        {
            ConfigDragonSkillMainInfo info = ConfigManager.inst.DB_ConfigDragonSkillMain.GetSkillMainInfo(result[i]);
            if (!all)
            {
                if (!info.CanLearn)
                    continue;
            }

            if (info.level > level)
                level = info.level;
        }
        return level;
    }

    /// <summary>
    /// Keeps only a strictly higher level, so ties resolve to the earlier entry; returns null when
    /// the list is null or no level exceeds 0.
    /// </summary>
    public ConfigDragonSkillMainInfo GetLearnedTopLevelSkillOfGroup(long groupID)
    {
        int level = 0;
        ConfigDragonSkillMainInfo toplevelSkill = null;
        List<long> result = DBManager.inst.DB_DragonSkill.GetSkillDataByGroupId(groupID);
        if (result != null)
        {
            for (int i = 0; i < result.Count; i++)
            {
                ConfigDragonSkillMainInfo info = ConfigManager.inst.DB_ConfigDragonSkillMain.GetSkillMainInfo(result[i]);
                if (info.level > level)
                {
                    level = info.level;
                    toplevelSkill = info;
                }
            }
        }
        return toplevelSkill;
    }

    public int GetTotalLevelofGroup(int groupID)
    {
        // The group's level total is the count of all its configured skills.
        return ConfigManager.inst.DB_ConfigDragonSkillMain.GetSkillMainInfosofGroup(groupID).Count;
    }

    public bool IsFull(string usability)
    {
        // The bar is full when each of its first skill_slot entries holds a non-zero id. Example:
        // with 3 slots, [5, 7, 0] or [5, 7] gives false and [5, 7, 9, 0] gives true; a null bar
        // gives false.
        DragonInfo info = ConfigManager.inst.DB_ConfigDragon.GetDragonInfoByLevel(PlayerData.inst.dragonData.Level);
        int size = info.skill_slot;
        List<long> activeList = PlayerData.inst.dragonData.Skills.GetSkillBar(usability);
        if (activeList == null)
            return false;
        for (int i = 0; i < size; i++)
        {
            if (i < activeList.Count)
            {
                long id = activeList[i];
                if (id == 0)
                    return false;
            }
            else
            {
                return false;
            }
        }
        return true;
    }
}
