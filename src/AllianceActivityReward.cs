/*
 * Config row of staged rewards for one sub-activity at one alliance level: three steps, each with
 * a required score and up to five item id and amount pairs. ConfigAllianceActivityReward looks
 * rows up by internal id, by string id, by sub-activity id, or by sub-activity id together with
 * AllianceLev.
 */
using UnityEngine;

public class AllianceActivityReward
{
	public long internalId;
    [Config(Name = "id")]
    public string ID;
    [Config(Name = "alliance_activity_id")]
    public long ActivityMainSubInfo_ID;
    /// <summary>
    /// Together with ActivityMainSubInfo_ID this level picks the row in GetCurrentStepReward, which
    /// returns the first row matching both.
    /// </summary>
    [Config(Name = "alliance_lv")]
    public int AllianceLev;


    /// <summary>
    /// Step one: the score to reach, then five reward slots; the steps use int scores but long
    /// reward ids and amounts.
    /// </summary>
    [Config(Name = "step_1_req_value")]
    public int RequireScore1_1;
    [Config(Name = "step_1_reward_1")]
    public long ItemRewardID1_1;
    [Config(Name = "step_1_reward_value_1")]
    public long ItemRewardValue1_1;
    [Config(Name = "step_1_reward_2")]
    public long ItemRewardID1_2;
    [Config(Name = "step_1_reward_value_2")]
    public long ItemRewardValue1_2;
    [Config(Name = "step_1_reward_3")]
    public long ItemRewardID1_3;
    [Config(Name = "step_1_reward_value_3")]
    public long ItemRewardValue1_3;
    [Config(Name = "step_1_reward_4")]
    public long ItemRewardID1_4;
    [Config(Name = "step_1_reward_value_4")]
    public long ItemRewardValue1_4;
    [Config(Name = "step_1_reward_5")]
    public long ItemRewardID1_5;
    [Config(Name = "step_1_reward_value_5")]
    public long ItemRewardValue1_5;

    /// <summary>
    /// Step two repeats the step-one layout; only the score field carries the _1 suffix, while the
    /// reward fields are numbered by slot.
    /// </summary>
    [Config(Name = "step_2_req_value")]
    public int RequireScore2_1;
    [Config(Name = "step_2_reward_1")]
    public long ItemRewardID2_1;
    [Config(Name = "step_2_reward_value_1")]
    public long ItemRewardValue2_1;
    [Config(Name = "step_2_reward_2")]
    public long ItemRewardID2_2;
    [Config(Name = "step_2_reward_value_2")]
    public long ItemRewardValue2_2;
    [Config(Name = "step_2_reward_3")]
    public long ItemRewardID2_3;
    [Config(Name = "step_2_reward_value_3")]
    public long ItemRewardValue2_3;
    [Config(Name = "step_2_reward_4")]
    public long ItemRewardID2_4;
    [Config(Name = "step_2_reward_value_4")]
    public long ItemRewardValue2_4;
    [Config(Name = "step_2_reward_5")]
    public long ItemRewardID2_5;
    [Config(Name = "step_2_reward_value_5")]
    public long ItemRewardValue2_5;

    /// <summary>
    /// Step three has the same layout, and the row holds no fourth step.
    /// </summary>
    [Config(Name = "step_3_req_value")]
    public int RequireScore3_1;
    [Config(Name = "step_3_reward_1")]
    public long ItemRewardID3_1;
    [Config(Name = "step_3_reward_value_1")]
    public long ItemRewardValue3_1;
    [Config(Name = "step_3_reward_2")]
    public long ItemRewardID3_2;
    [Config(Name = "step_3_reward_value_2")]
    public long ItemRewardValue3_2;
    [Config(Name = "step_3_reward_3")]
    public long ItemRewardID3_3;
    [Config(Name = "step_3_reward_value_3")]
    public long ItemRewardValue3_3;
    [Config(Name = "step_3_reward_4")]
    public long ItemRewardID3_4;
    [Config(Name = "step_3_reward_value_4")]
    public long ItemRewardValue3_4;
    [Config(Name = "step_3_reward_5")]
    public long ItemRewardID3_5;
    [Config(Name = "step_3_reward_value_5")]
    public long ItemRewardValue3_5;
}
