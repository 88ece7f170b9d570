/// <summary>
/// One chest of the daily points bar; Ratio is its place on the bar.
/// </summary>
public class DailyActiveRewardInfo
{
    public long internalId;
    [Config(Name = "require_score")]
    public int RequrieScore;
    public float Ratio;
}
