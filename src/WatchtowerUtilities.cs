using System.Collections.Generic;

/// <summary>
/// The hostile marches the watchtower sees coming.
/// </summary>
public static class WatchtowerUtilities
{
    public static List<long> Entities = new List<long>();
}
