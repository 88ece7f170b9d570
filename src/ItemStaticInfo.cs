public class ItemStaticInfo
{
    public long internalId;
    [Config(Name = "id")]
    public string ID;
    [Config(Name = "image")]
    public string ImagePath;
}
