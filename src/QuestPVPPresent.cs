/// <summary>
/// Subclass of UseStatsPresent that adds no members of its own.
/// </summary>
public class QuestPVPPresent : UseStatsPresent
{
}
