/// <summary>
/// Per-task component data: day, activity, mission-window flag and quest config.
/// </summary>
public class ActivitySevenDayTaskData : IComponentData
{
	public long dayIndex;
	public long activityId;
	public bool isInMissionTime;

	public ActivitySevenDayQuestMainInfo questInfo;
}
