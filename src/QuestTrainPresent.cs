/// <summary>
/// Subclass of UseStatsPresent that declares no members.
/// </summary>
public class QuestTrainPresent : UseStatsPresent
{
}
