/// <summary>
/// One seven-day activity group: the effect its HUD entry shows.
/// </summary>
public class ConfigActivitySevenDayGroupInfo
{
	public long internalId;
	[Config(Name = "icon")]
	public string Icon;
}
