/*
 * Shows donation progress only for alliance-achievement data: the current alliance's stat keyed by
 * the formula, 0 if missing, is capped at Count and shown as ratio and 'n/Count'. Other data types
 * keep whatever progress is stored.
 */
using UnityEngine;

public class DonatePresent
    :BasePresent
{
    public override void Refresh()
    {
        if (this.Data.Type == PresentData.DataType.AllianceAchievement)
        {
            string formula = Formula;

            long questCount = Count;
            long userStats = 0;

            DB.AllianceInfoStatsData stats = DB.DBManager.inst.DB_AllianceStats.Get(PlayerData.inst.allianceId, formula);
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
