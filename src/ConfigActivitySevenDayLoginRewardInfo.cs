/// <summary>
/// The login reward of one day of a seven-day group, and the group's special final reward.
/// </summary>
public class ConfigActivitySevenDayLoginRewardInfo
{
	public long internalId;
	[Config(Name = "id")]
	public string ID;
	[Config(Name = "activity_group")]
	public long ActivityGroup;
	[Config(Name = "day")]
	public long Day;
	[Config(Name = "Rewards", CustomParse = true, CustomType = typeof(Reward))]
	public Reward Rewards;
	[Config(Name = "reward_special_id")]
	public long RewardSpecialId;
	[Config(Name = "reward_special_value")]
	public int RewardSpecialValue;
}
