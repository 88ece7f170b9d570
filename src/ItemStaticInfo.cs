public class ItemStaticInfo
{
    public long internalId;
    [Config(Name = "image")]
    public string ImagePath;
}
