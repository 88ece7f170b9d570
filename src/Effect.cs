/// <summary>
/// Effect type whose nested ConditionType enum has only the value all.
/// </summary>
public class Effect
{
    public enum ConditionType
    {
        all
    }
}
