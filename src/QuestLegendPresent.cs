/// <summary>
/// Legend quests keep the base all-or-nothing progress with a sprite icon.
/// </summary>
public class QuestLegendPresent
    : BasePresent
{
    public QuestLegendPresent()
    {

    }

    public override int IconType
    {
        get
        {
            return ICON_UISPRITE;
        }
    }
}
