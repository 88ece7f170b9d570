/// <summary>
/// Atlas choices; the circle buttons all use Gui_2.
/// </summary>
public enum AtlasType
{
    Gui_2
}
