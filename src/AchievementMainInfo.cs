/// <summary>
/// Config row for an achievement's main entry, holding only its image name.
/// </summary>
public class AchievementMainInfo
{
    public long internalId;
    [Config(Name = "image")]
    public string Image;
}
