/*
 * Alliance quests show a sprite icon. Quest data in the alliance_help category shows the profile's
 * 'alliance_help' value against Count, capped at Count; every other case, including alliance_join,
 * keeps the base all-or-nothing progress.
 */
using UnityEngine;

public class QuestAllaincePresent
    : BasePresent
{
    public override int IconType
    {
        get
        {
            return ICON_UISPRITE;
        }
    }

    public override void Refresh()
    {
        if(Data.Type == PresentData.DataType.Quest)
        {
            var questInfo = ConfigManager.inst.DB_Quest.GetData(Data.ConfigID);
            if(questInfo != null)
            {
                if(questInfo.Category == "alliance_help")
                {
                    RefreshAllianceHelp();
                    return;
                }
            }
        }
        base.Refresh();
    }

    void RefreshAllianceHelp()
    {
        long questCount = Count;
        // A profile value of 6 against Count 5 shows 5/5.
        long userStats = DB.DBManager.inst.DB_UserProfileDB.Get("alliance_help");
        if (userStats > questCount)
        {
            userStats = questCount;
        }

        ProgressValue = (float)userStats / questCount;
        ProgressContent = userStats + "/" + questCount;
    }
}
