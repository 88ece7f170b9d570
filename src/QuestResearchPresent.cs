/// <summary>
/// Subclass of UseStatsPresent with no members of its own.
/// </summary>
public class QuestResearchPresent : UseStatsPresent
{
}
