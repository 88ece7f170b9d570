/*
 * Turns a quest's config row into rewards and resource-icon choices. The config info is fetched
 * once at construction, so later config changes aren't seen. Every member except Quest reads it,
 * so the quest id must resolve to config data. Quest reads the player's quest record from the
 * database on each access.
 */
using System.Collections.Generic;

public class QuestRewardAgent
{
    private QuestInfo _info;
    private long _questId;

    public QuestRewardAgent(long questId)
    {
        _questId = questId;
        _info = PlayerData.inst.QuestManager.GetData((int)questId);
    }

    public QuestData2 Quest
    {
        get { return DB.DBManager.inst.DB_Quest.Get(_questId); }
    }

    /// <summary>
    /// A lazy iterator that runs again on each enumeration. It yields consumables 1 and 2 when
    /// their ids are non-zero, then food, wood, ore and silver when their payout is above zero.
    /// </summary>
    public IEnumerable<QuestReward> Rewards
    {
        get
        {
            if (_info.Reward_ID_1 != 0)
            {
                yield return new ConsumableReward(_info.Reward_ID_1, _info.Reward_Value_1);
            }
            if (_info.Reward_ID_2 != 0)
            {
                yield return new ConsumableReward(_info.Reward_ID_2, _info.Reward_Value_2);
            }
            if (HadFoodReward())
            {
                yield return new ResourceReward("food", _info.Food_Payout);
            }
            if (HadWoodReward())
            {
                yield return new ResourceReward("wood", _info.Wood_Payout);
            }
            if (HadOreReward())
            {
                yield return new ResourceReward("ore", _info.Ore_Payout);
            }
            if (HadSilverReward())
            {
                yield return new ResourceReward("silver", _info.Silver_Payout);
            }
        }
    }

    public bool HadFoodReward()
    {
        return _info.Food_Payout > 0;
    }

    public bool HadWoodReward()
    {
        return _info.Wood_Payout > 0;
    }

    public bool HadOreReward()
    {
        return _info.Ore_Payout > 0;
    }

    public bool HadSilverReward()
    {
        return _info.Silver_Payout > 0;
    }

    /// <summary>
    /// The largest of the four resource payouts.
    /// </summary>
    private int MaxPayout
    {
        get { return System.Math.Max(System.Math.Max(_info.Food_Payout, _info.Wood_Payout), System.Math.Max(_info.Ore_Payout, _info.Silver_Payout)); }
    }

    public bool FoodRewardMax()
    {
        return HadFoodReward() && _info.Food_Payout == MaxPayout;
    }

    public bool WoodRewardMax()
    {
        return HadWoodReward() && _info.Wood_Payout == MaxPayout;
    }

    public bool OreRewardMax()
    {
        return HadOreReward() && _info.Ore_Payout == MaxPayout;
    }

    public bool SilverRewardMax()
    {
        return HadSilverReward() && _info.Silver_Payout == MaxPayout;
    }

    public string SilverIcon
    {
        get { return "icon_silver"; }
    }

    /// <summary>
    /// Ties are settled in the order food, wood, ore; for example, food 100 and wood 100 give
    /// "icon_food". The silver icon is the fallback, even when there is no resource payout at all.
    /// </summary>
    public string MaxResouceIcon
    {
        get
        {
            if (FoodRewardMax())
            {
                return "icon_food";
            }
            if (WoodRewardMax())
            {
                return "icon_wood";
            }
            return OreRewardMax() ? "icon_ore" : SilverIcon;
        }
    }
}
