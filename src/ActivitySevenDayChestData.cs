/// <summary>
/// Pairs an activity's info with one chest's config for the slot and popup views.
/// </summary>
public class ActivitySevenDayChestData : IComponentData
{
    public ActivitySevenDayPayload.ActivityInfo activityInfo;
    public ConfigActivitySevenDayQuestChestInfo chestConfig;
}
