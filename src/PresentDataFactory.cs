/*
 * Builds PresentData and answers whether an item is finished. CreateData picks a builder per data
 * kind that copies Count, Image, Formula and an image folder from the config tables, then stamps
 * the kind and both ids; quests also get a reward icon. IsFinish reads the live quest or
 * achievement record and answers false for alliance achievements and None. Instance is created on
 * first access.
 */
using UnityEngine;

public class PresentDataFactory
{
    private static PresentDataFactory _instance = null;

    public static PresentDataFactory Instance
    {
        get
        {
            if (null == _instance)
            {
                _instance = new PresentDataFactory();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Reads the record on every call; a finished quest is one waiting for claim or already
    /// claimed, an achievement one whose State is 1.
    /// </summary>
    public bool IsFinish(PresentData data)
    {
        bool result = false;
        switch (data.Type)
        {
            case PresentData.DataType.Quest:
                QuestData2 questData = DB.DBManager.inst.DB_Quest.Get(data.DataID);                   
                result = questData.Status == (long)Quest_Status.finished_wait_claim || questData.Status == (long)Quest_Status.claimed;
                break;
            case PresentData.DataType.Achievement:
                DB.AchievementData achData = DB.DBManager.inst.DB_Achievements.Get(data.DataID);
                result = achData.State == 1;
                break;
        }

        return result;
    }

    /// <summary>
    /// Returns null for DataType.None; for quests dataId also selects the reward agent used for the
    /// icon.
    /// </summary>
    public PresentData CreateData(PresentData.DataType type, long configId, long dataId)
    {
        PresentData data = null;
        switch (type)
        {
            case PresentData.DataType.Quest:
                data = CreateQuestData(configId);
                data.RewardIcon = GetRewardIcon(dataId);
                break;
            case PresentData.DataType.Achievement:
                data = CreateAchievementData(configId);
                break;
            case PresentData.DataType.AllianceAchievement:
                data = CreateAllianceAchievementData(configId);
                break;
        }
        if (null != data)
        {
            data.Type = type;
            data.DataID = dataId;
            data.ConfigID = configId;
        }
        return data;
    }

    /// <summary>
    /// Quest icons come from the quest icon folder; achievements of both kinds use the achievement
    /// folder.
    /// </summary>
    private PresentData CreateQuestData(long configId)
    {
        PresentData data = new PresentData();
        QuestInfo info = ConfigManager.inst.DB_Quest.GetData(configId);
        data.Count = info.Value;
        data.Image = info.Image;
        data.Formula = info.Formula;
        data.ImageParentPath = "Texture/QuestIcons/";
        return data;
    }

    /// <summary>
    /// The first consumable reward's icon wins; without one, the silver icon is used if the quest
    /// gives silver, otherwise the agent's MaxResouceIcon, both under the UI texture path.
    /// </summary>
    private string GetRewardIcon(long dataID)
    {
        QuestRewardAgent agent = Utils.GetRewardAgent(dataID);
        string result = string.Empty;
        foreach (var v in agent.Rewards)
        {
            if (v is ConsumableReward)
            {
                result = v.GetRewardIconName();
                break;
            }
        }

        if (string.IsNullOrEmpty(result))
        {
            if (agent.HadSilverReward())
            {
                result = Utils.GetUITextPath() + agent.SilverIcon;
            }
            else
            {
                result = Utils.GetUITextPath() + agent.MaxResouceIcon;
            }
        }
        return result;
    }

    private PresentData CreateAchievementData(long configId)
    {
        PresentData data = new PresentData();
        AchievementInfo info = ConfigManager.inst.DB_Achievement.GetData(configId);
        AchievementMainInfo mainInfo = ConfigManager.inst.DB_AchievementMain.GetData(info.GroupID);
        data.Count = info.Value;
        data.Image = mainInfo.Image;
        data.Formula = info.Formula;
        data.ImageParentPath = "Texture/Achievement/";
        return data;
    }

    /// <summary>
    /// When the achievement or its group is missing, the data is still returned, with Count 0 and
    /// the text fields null, which CreateData then stamps as usual.
    /// </summary>
    private PresentData CreateAllianceAchievementData(long configId)
    {
        PresentData data = new PresentData();
        ValhallaAllianceAchievementInfo info = ConfigManager.inst.DB_ValhallaAchievement.Get(configId);
        if (null != info)
        {
            AllianceAchievementGroupInfo groupInfo = ConfigManager.inst.DB_ValhallaAchievementGroup.Get(info.groupId);
            if (null != groupInfo)
            {
                data.Count = info.value;
                data.Image = groupInfo.image;
                data.Formula = info.formula;
                data.ImageParentPath = "Texture/Achievement/";
            }
        }
        return data;
    }
}
