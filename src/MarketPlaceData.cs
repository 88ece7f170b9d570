/*
 * One marketplace entry decoded from a server row, identified by a uid and group id pair.
 */
using System.Collections;
using DB;

public class MarketPlaceData
{
    public MarketPlaceDataKey DataKey;
    public long ItemId;
    public long ItemNum;
    public long ReceiveNum;
    public long RequestWeigth;
    public bool IsRequesting;

    public void Decode(Hashtable row)
    {
        // DataKey is a struct field, so the ref writes go into this object's own copy of it.
        DatabaseTools.UpdateData(row, "uid", ref DataKey.Uid);
        DatabaseTools.UpdateData(row, "group_id", ref DataKey.GroupId);
        DatabaseTools.UpdateData(row, "item_id", ref ItemId);
        DatabaseTools.UpdateData(row, "item_num", ref ItemNum);
        DatabaseTools.UpdateData(row, "receive_num", ref ReceiveNum);
        DatabaseTools.UpdateData(row, "request_weight", ref RequestWeigth);
        // Seeded from the current flag; afterwards only a status of exactly 1 counts as
        // requesting, e.g. 2 clears it.
        long status = IsRequesting ? 1 : 0;
        DatabaseTools.UpdateData(row, "status", ref status);
        IsRequesting = status == 1;
    }
}
