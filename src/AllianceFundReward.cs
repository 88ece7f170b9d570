/// <summary>
/// Quest reward of alliance fund points, shown with the alliance fund icon.
/// </summary>
public class AllianceFundReward : QuestReward
{
    public AllianceFundReward(int value)
    {
        _value = (int)value;
        _icon = Utils.GetUITextPath() + "icon_alliance_fund";
    }
}
