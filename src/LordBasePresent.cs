/*
 * Shows lord quests as the hero's level against Count, capped at Count, e.g. level 8 for Count 10
 * gives 8/10. IsUpgarde turns true once the level exceeds Count. Both read the player's hero
 * record on every call.
 */
using UnityEngine;

public class LordBasePresent
    : BasePresent
{
    public LordBasePresent()
    {

    }

    public override void Refresh()
    {
        long questCount = Count;
        DB.HeroData hero = DB.DBManager.inst.DB_hero.Get(PlayerData.inst.uid);
        long level = hero.level;
        if (level > questCount)
        {
            level = questCount;
        }
        ProgressValue = (float)level / questCount;
        ProgressContent = level + "/" + questCount;
    }

    public override bool IsUpgarde
    {
        get
        {
            long questCount = Count;
            DB.HeroData hero = DB.DBManager.inst.DB_hero.Get(PlayerData.inst.uid);
            return (questCount < hero.level);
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
