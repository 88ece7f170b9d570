/// <summary>
/// A quest reward whose value is the given amount as int, shown with the valor coin icon.
/// </summary>
public class ValorCoinReward : QuestReward
{
    public ValorCoinReward(long value)
    {
        _value = (int)value;
        _icon = Utils.GetUITextPath() + "icon_valor_coin";
    }
}
