/*
 * Shows healing progress: alliance-achievement data reads the current alliance's stat keyed by the
 * formula, 0 if missing, while any other data reads the profile's 'troops_healed' value. The
 * result is capped at Count and shown as ratio and 'n/Count' text.
 */
using UnityEngine;
using DB;


public class QuestHealPresent
	: BasePresent
{
    public QuestHealPresent()
    {

    }

    public override void Refresh()
    {
        string formula = Formula;
        long questCount = Count;
        long userStats = 0;
        if (Data.Type == PresentData.DataType.AllianceAchievement)
        {
            AllianceInfoStatsData stats = DBManager.inst.DB_AllianceStats.Get(PlayerData.inst.allianceId, formula);
            if(null != stats)
            {
                userStats = stats.value;
            }
        }
        else
        {
            userStats = DBManager.inst.DB_UserProfileDB.Get("troops_healed");
        }
        if (userStats > questCount)
        {
            userStats = questCount;
        }

        ProgressValue = (float)userStats / questCount;
        ProgressContent = userStats + "/" + questCount;
    }
}
