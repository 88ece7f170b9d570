/*
 * Computes equipment quest progress. Quest data in the equip_equipment or equip_dk_equipment
 * categories counts the items equipped in the hero or dragon-knight bag for the player's uid
 * against the formula's required value; other quests use the stats lookup. Non-quest data with a
 * 'quality' formula reads a derived stats key, and any other formula uses the stats lookup too.
 */
using UnityEngine;

public class EquipBasePresent : BasePresent
{
    public override void Refresh()
    {
        // Quest data is routed by its config category; a category with no match, or missing
        // config, falls to UseStats.
        if (this.Data.Type == PresentData.DataType.Quest)
        {
            var questInfo = ConfigManager.inst.DB_Quest.GetData(this.Data.ConfigID);
            if (questInfo != null)
            {
                if (questInfo.Category == "equip_equipment")
                {
                    RefreshEquipment();
                    return;
                }
                else if (questInfo.Category == "equip_dk_equipment")
                {
                    RefreshDKEquipment();
                    return;
                }
            }
            UseStats();
        }
        else
        {
            int index = -1;
            // The quality is everything after the first '=', so formula 'quality=4' looks up the
            // stat 'level=-1&quality=4', capped at Count.
            if (Formula.IndexOf("quality") > -1)
            {
                long questCount = Count;
                index = Formula.IndexOf('=');
                string qualityStr = Formula.Substring(index + 1, Formula.Length - (index + 1));
                string statsFormula = "level=-1&quality=" + qualityStr;
                DB.StatsData stats = DB.DBManager.inst.DB_Stats.Get(statsFormula);

                long userStats = 0;
                if (null != stats)
                {
                    userStats = stats.count;
                }
                if(userStats > questCount)
                {
                    userStats = questCount;
                }
                ProgressValue = (float)userStats / questCount;
                ProgressContent = userStats + "/" + questCount;
            }
            else
                UseStats();
        }
    }

    /// <summary>
    /// Runs only for formulas mentioning 'count'; otherwise the stored progress stays. Seven
    /// equipped items against a need of 5 show 5/5.
    /// </summary>
    void RefreshEquipment()
    {
        if(Formula.Contains("count"))
        {
            int count = GetRequireValueFromFormula();
            int equipCount = 0;
            if (DB.DBManager.inst.GetInventory(BagType.Hero).GetEquippedItemsByID(PlayerData.inst.uid) != null)
                equipCount = DB.DBManager.inst.GetInventory(BagType.Hero).GetEquippedItemsByID(PlayerData.inst.uid).Count;
            if(equipCount > count)
            {
                equipCount = count;
            }
            ProgressValue = (float)equipCount / count;
            ProgressContent = equipCount + "/" + count;
        }
    }

    /// <summary>
    /// Same rule as RefreshEquipment, reading the dragon-knight bag instead of the hero bag.
    /// </summary>
    void RefreshDKEquipment()
    {
        if (Formula.Contains("count"))
        {
            int count = GetRequireValueFromFormula();
            int equipCount = 0;
            if (DB.DBManager.inst.GetInventory(BagType.DragonKnight).GetEquippedItemsByID(PlayerData.inst.uid) != null)
                equipCount = DB.DBManager.inst.GetInventory(BagType.DragonKnight).GetEquippedItemsByID(PlayerData.inst.uid).Count;
            if (equipCount > count)
            {
                equipCount = count;
            }
            ProgressValue = (float)equipCount / count;
            ProgressContent = equipCount + "/" + count;
        }
    }
}
