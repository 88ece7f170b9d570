/// <summary>
/// One chest of the daily points bar and its rewards; Ratio is its place on the bar.
/// </summary>
public class DailyActiveRewardInfo
{
    public long internalId;
    [Config(Name = "require_score")]
    public int RequrieScore;
    public float Ratio;
    [Config(Name = "Rewards", CustomParse = true, CustomType = typeof(Reward))]
    public Reward Rewards;
}
