/// <summary>
/// One chest of the time-limited goal: the score it needs and its reward.
/// </summary>
public class TimeLimitGoalMainInfo
{
    public long internalId;
    [Config(Name = "score")]
    public long Score;
    [Config(Name = "Rewards", CustomParse = true, CustomType = typeof(Reward))]
    public Reward Rewards;

    public Reward GetReward()
    {
        return Rewards;
    }
}
