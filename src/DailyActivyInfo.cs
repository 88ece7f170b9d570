/// <summary>
/// One daily activity: its unlock level, and the points it gives (Score for each Value of
/// progress, up to MaxScore).
/// </summary>
public class DailyActivyInfo
{
    public int internalId;
    [Config(Name = "name")]
    public string Name;
    [Config(Name = "image")]
    public string Image;
    [Config(Name = "image_type")]
    public string ImageType;
    [Config(Name = "unlock_level")]
    public int UnlockLevel;
    [Config(Name = "value")]
    public int Value;
    [Config(Name = "score")]
    public int Score;
    [Config(Name = "max_score")]
    public int MaxScore;
}
