/// <summary>
/// Quest reward made of an item looked up by id and a count; an unknown id leaves the icon as an
/// empty string.
/// </summary>
public class ConsumableReward : QuestReward
{
    public ItemStaticInfo consumableItem;
    public int value;

    public ConsumableReward(long id, int value)
    {
        consumableItem = ConfigManager.inst.DB_Items.GetItem(id);
        this.value = value;
        _value = value;
        _icon = consumableItem == null ? string.Empty : consumableItem.ImagePath;
    }
}
