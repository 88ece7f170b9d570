/// <summary>
/// Holds a dice props image path and the nested shape of one dice reward.
/// </summary>
public class DiceData
{
    public class RewardData
    {
        public bool IsRewardScore;

        public long Amount;

        public long ItemId;

        public int Multiple;
    }

    public string PropsImagePath;
}
