/// <summary>
/// Config row for one day of a super login event: its group, day number, icon, image, reward and
/// description key. Description localizes the key, and RewardState asks SuperLoginPayload for the
/// state, using the group as the activity name.
/// </summary>
public class SuperLoginMainInfo
{
    public long internalId;
    [Config(Name = "group")]
    public string group;
    [Config(Name = "day")]
    public int day;
    [Config(Name = "reward_icon")]
    public string rewardIcon;
    [Config(Name = "reward_image")]
    public string RewardIconPath;
    [Config(Name = "description")]
    public string description;
    [Config(CustomType = typeof(Reward))]
    public Reward Rewards;

    public string Description
    {
        get { return Utils.XLAT(description); }
    }

    public SuperLoginPayload.DailyRewardState RewardState
    {
        get { return SuperLoginPayload.Instance.GetDailyRewardState(group, day); }
    }
}
