/*
 * Holds one config row: an id, a daily_active_score value and a Reward from the Rewards column.
 */
using UnityEngine;

public class ReturnDailyActiveRewardInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string ID;

    [Config(Name = "daily_active_score")]
    public long score;

    [Config(Name = "Rewards", CustomParse = true, CustomType = typeof(Reward))]
    public Reward rewards;
}
