/// <summary>
/// Property ids, and a base value with the boosts the player has on a property; no boost is held
/// here yet, so the base value is the effective one.
/// </summary>
public static class Property
{
    public const string INFANTRY_LOAD = "infantry_load_percent";
    public const string CAVALRY_LOAD = "cavalry_load_percent";
    public const string RANGED_LOAD = "ranged_load_percent";
    public const string ARTYCLOSE_LOAD = "artyclose_load_percent";
    public const string ARTYFAR_LOAD = "artyfar_load_percent";

    public static float EffectiveValue(float baseValue, string propertyId, int heroId, Effect.ConditionType condition)
    {
        return baseValue;
    }
}
