/*
 * Portal progress follows the same rule for alliance-achievement data only: the current alliance's
 * stat keyed by the formula, 0 if missing and capped at Count, becomes the ratio and 'n/Count'
 * text; for any other type Refresh changes nothing.
 */
using UnityEngine;
using DB;

public class PortalPresent
    :BasePresent
{
    public PortalPresent()
    {

    }

    public override void Refresh()
    {
        if(Data.Type == PresentData.DataType.AllianceAchievement)
        {
            string formula = Formula;

            long questCount = Count;
            long userStats = 0;

            AllianceInfoStatsData stats = DBManager.inst.DB_AllianceStats.Get(PlayerData.inst.allianceId, formula);
            if (null != stats)
            {
                userStats = stats.value;
            }
            if (userStats > questCount)
            {
                userStats = questCount;
            }
            ProgressValue = (float)userStats / questCount;
            ProgressContent = userStats + "/" + questCount;
        }
    }
}
