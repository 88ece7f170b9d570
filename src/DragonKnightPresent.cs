/*
 * Computes dragon knight quest progress along three routes chosen by formula and category. The
 * 'rank' formula is all or nothing from the rank stat; quest data in the upgrade category compares
 * the knight's level and in the active-talent category the number of talent records, each against
 * the formula's required value; everything else uses the stats lookup.
 */
using System;
using DB;
	
using UnityEngine;
	
public class DragonKnightPresent
    : BasePresent
{
    public DragonKnightPresent()
    {
    }

    public override void Refresh()
    {
        string formula = Formula;
        if (formula == "rank")
        {
            DB.StatsData stats = DB.DBManager.inst.DB_Stats.Get("dk_rank_achievement");
            long questCount = Count;
            long userStats = 0;
            if (null != stats)
            {
                userStats = stats.count;
            }

            // Any nonzero rank at or below Count counts as complete and anything else as none:
            // with Count 50, rank 12 shows 50/50, rank 0 or 80 shows 0/50.
            if (userStats <= questCount && userStats != 0)
            {
                userStats = questCount;
            }
            else
            {
                userStats = 0;
            }

            ProgressValue = (float)userStats / questCount;
            ProgressContent = userStats + "/" + questCount;
        }
        else
        {
            if (this.Data.Type == PresentData.DataType.Quest)
            {
                var questInfo = ConfigManager.inst.DB_Quest.GetData(Data.ConfigID);
                if (questInfo != null)
                {
                    if (questInfo.Category == "dragonknight_upgrade")
                    {
                        DragonKnightLevel();
                        return;
                    }
                    else if (questInfo.Category == "dragonknight_active_talent")
                    {
                        DragonKnightActiveSkill();
                        return;
                    }
                }
            }
            UseStats();
        }
    }

    void DragonKnightActiveSkill()
    {
        // Only formulas mentioning 'count' are handled; others leave progress as it was. Five
        // talent records against a need of 3 show 3/3.
        if (Formula.Contains("count"))
        {
            int needCount = GetRequireValueFromFormula();
            int actived = 0;
            if (DBManager.inst.DB_DragonKnightTalent.Datas != null)
                actived = DBManager.inst.DB_DragonKnightTalent.Datas.Count;
            if (needCount < actived)
            {
                actived = needCount;
            }
            ProgressValue = Mathf.Clamp01((float)actived / needCount);
            ProgressContent = actived + "/" + needCount;
        }
    }

   
    /// <summary>
    /// Looks up the quest config again and checks its category itself, so it only writes progress
    /// for upgrade quests; level 4 against '=6' gives 4/6.
    /// </summary>
    void DragonKnightLevel()
    {
        var questInfo = ConfigManager.inst.DB_Quest.GetData(Data.ConfigID);
        if (null != questInfo)
        {
            if (questInfo.Category == "dragonknight_upgrade")
            {
                int needLevel = GetRequireValueFromFormula();
                long level = 0;
                if(PlayerData.inst.dragonKnightData != null)
                    level = PlayerData.inst.dragonKnightData.Level;
                if(needLevel < level)
                {
                    level = needLevel;
                }
                ProgressValue = Mathf.Clamp01((float)level / needLevel);
                ProgressContent = level + "/" + needLevel;
            }
        }
    }
}
