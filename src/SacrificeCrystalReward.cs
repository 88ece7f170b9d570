/// <summary>
/// Quest reward of sacrifice crystals, storing the given long amount as int with a fixed icon.
/// </summary>
public class SacrificeCrystalReward : QuestReward
{
    public SacrificeCrystalReward(long value)
    {
        _value = (int)value;
        _icon = Utils.GetUITextPath() + "icon_sacrifice_crystal";
    }
}
