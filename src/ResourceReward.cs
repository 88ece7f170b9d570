/// <summary>
/// Quest reward of a named resource; the icon path is the UI text path plus "icon_" and the type.
/// </summary>
public class ResourceReward : QuestReward
{
    public string type;

    public ResourceReward(string type, int value)
    {
        this.type = type;
        _value = value;
        _icon = Utils.GetUITextPath() + "icon_" + type;
    }
}
