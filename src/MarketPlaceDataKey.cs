/// <summary>
/// Value pair of uid and group id that identifies one marketplace entry.
/// </summary>
public struct MarketPlaceDataKey
{
    public long Uid;
    public long GroupId;
}
