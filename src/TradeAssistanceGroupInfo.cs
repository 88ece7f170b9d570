/// <summary>
/// A config row for a trade assistance group: its name key, request weight and localized title.
/// </summary>
public class TradeAssistanceGroupInfo
{
    public long internalId;
    [Config(Name = "name")]
    public string Name;
    [Config(Name = "request_weight")]
    public long requestWeight;

    public string LocTitle
    {
        get { return Utils.XLAT(Name); }
    }
}
