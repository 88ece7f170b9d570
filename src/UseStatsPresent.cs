/// <summary>
/// Refreshing runs UseStats and nothing else.
/// </summary>
public class UseStatsPresent : BasePresent
{
    public override void Refresh()
    {
        UseStats();
    }
}
