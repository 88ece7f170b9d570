/// <summary>
/// Reward info type that adds nothing to ItemRewardInfo.
/// </summary>
public class Item2RewardInfo : ItemRewardInfo
{
}
