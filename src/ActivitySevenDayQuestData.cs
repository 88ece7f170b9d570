/// <summary>
/// One seven-day task of one day: its progress toward Goal and its status (ActivitySevenDayQuestStatus).
/// </summary>
public class ActivitySevenDayQuestData
{
    public long ActivityId;
    public long QuestId;
    public long Day;
    public long Status;
    public long Progress;
    public long Goal;
}
