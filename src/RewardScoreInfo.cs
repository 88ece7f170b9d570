/// <summary>
/// Adds no members to ItemRewardInfo and overrides nothing.
/// </summary>
public class RewardScoreInfo : ItemRewardInfo
{
}
