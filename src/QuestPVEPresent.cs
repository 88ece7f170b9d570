/*
 * Shows monster-kill progress: formulas containing '@' use the stat keyed by the formula, others
 * the profile's 'monsters_killed' value, capped at Count, so 40 kills against Count 25 shows
 * 25/25. The icon is a texture.
 */
using UnityEngine;


public class QuestPVEPresent
    : BasePresent
{
    public QuestPVEPresent()
    {

    }

    public override void Refresh()
    {
        string formulaString = Formula;
        if (formulaString.IndexOf('@') > -1)
        {
            UseStats();
        }
        else
        {
            long questCount = Count;
            long userStats = DB.DBManager.inst.DB_UserProfileDB.Get("monsters_killed");
            if (userStats > questCount)
            {
                userStats = questCount;
            }
            ProgressValue = (float)userStats / questCount;
            ProgressContent = userStats + "/" + questCount;
        }
    }

    public override int IconType
    {
        get
        {
            return ICON_UITEXTURE;
        }
    }
}
