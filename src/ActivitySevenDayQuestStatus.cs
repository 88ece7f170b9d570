/// <summary>
/// Seven-day quest status values; Completed is stored as 1.
/// </summary>
public enum ActivitySevenDayQuestStatus
{
    Completed = 1
}
