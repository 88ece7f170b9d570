/// <summary>
/// Config row for an alliance achievement group, holding its image name.
/// </summary>
public class AllianceAchievementGroupInfo
{
    public long internalId;
    [Config(Name = "image")]
    public string image;
}
