/// <summary>
/// Empty base type that several LP parameter classes derive from.
/// </summary>
public class LPBase
{
}
