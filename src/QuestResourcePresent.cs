/// <summary>
/// Subclass of UseStatsPresent declaring nothing of its own.
/// </summary>
public class QuestResourcePresent : UseStatsPresent
{
}
