/// <summary>
/// Hex color strings for equipment quality, indexed by quality level starting at zero.
/// </summary>
public class EquipmentConst
{
    public static readonly string[] QULITY_HEX_COLOR_MAP = { "ffffff", "ffffff", "4bd25c", "3aa0ff", "c45cff", "ff9c00", "ff3c3c" };
}
