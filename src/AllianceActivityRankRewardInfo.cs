/*
 * Config row giving the item rewards for one rank band of an alliance activity: up to six item id
 * and amount pairs for ranks MinRank through MaxRank.
 */
using System;
using UnityEngine;

public class AllianceActivityRankRewardInfo
{
	public long internalId;
	[Config(Name = "id")]
	public string ID;
	[Config(Name = "alliance_activity_id")]
	public long ActivityMainSubInfo_ID;
	[Config(Name = "type")]
	public int Type;
	/// <summary>
	/// MinRank and MaxRank are both inclusive when ConfigAllianceActivityRankReward.GetRewardInfo
	/// matches a rank; rows with ActivityMainSubInfo_ID 0 are the ones GetTotalRewardInfos
	/// collects.
	/// </summary>
	[Config(Name = "rank_min")]
	public int MinRank;
	[Config(Name = "rank_max")]
	public int MaxRank;
	[Config(Name = "rank_reward_1")]
	public long ItemRewardID_1;
	[Config(Name = "rank_reward_value_1")]
	public int ItemRewardValue_1;
	[Config(Name = "rank_reward_2")]
	public long ItemRewardID_2;
	[Config(Name = "rank_reward_value_2")]
	public int ItemRewardValue_2;
	[Config(Name = "rank_reward_3")]
	public long ItemRewardID_3;
	[Config(Name = "rank_reward_value_3")]
	public int ItemRewardValue_3;
	[Config(Name = "rank_reward_4")]
	public long ItemRewardID_4;
	[Config(Name = "rank_reward_value_4")]
	public int ItemRewardValue_4;
	[Config(Name = "rank_reward_5")]
	public long ItemRewardID_5;
	[Config(Name = "rank_reward_value_5")]
	public int ItemRewardValue_5;
	[Config(Name = "rank_reward_6")]
	public long ItemRewardID_6;
	[Config(Name = "rank_reward_value_6")]
	public int ItemRewardValue_6;
}
