/// <summary>
/// Quest reward of alliance honour, shown with the alliance honor icon.
/// </summary>
public class AllianceHonourReward : QuestReward
{
    public AllianceHonourReward(int value)
    {
        _value = (int)value;
        _icon = Utils.GetUITextPath() + "icon_alliance_honor";
    }
}
