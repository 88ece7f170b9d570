/// <summary>
/// Base reward with a protected value and icon name; IsTexture is virtual and true by default.
/// </summary>
public class QuestReward
{
    protected int _value;
    protected string _icon;

    public virtual bool IsTexture
    {
        get { return true; }
    }

    public int GetValue()
    {
        return _value;
    }

    public string GetRewardIconName()
    {
        return _icon;
    }
}
