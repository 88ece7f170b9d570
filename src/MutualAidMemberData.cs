/*
 * Groups one alliance member with their marketplace entries and a sent-request flag.
 */
using System.Collections.Generic;
using DB;

public class MutualAidMemberData
{
    public AllianceMemberData memberData;
    public List<MarketPlaceData> memberGoods = new List<MarketPlaceData>();
    public bool hasSendRequest;
}
