/// <summary>
/// Config row giving a drop group its string id beside its internal id.
/// </summary>
public class DropGroupData
{
    public long internalId;
    [Config(Name = "id")]
    public string ID;
}
