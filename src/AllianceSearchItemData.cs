/*
 * One alliance search result, filled from the server's alliance_id and name fields.
 */
using System.Collections;
using DB;

public class AllianceSearchItemData
{
    public long allianceID;
    public string allianceName = string.Empty;

    public void Decode(Hashtable data)
    {
        DatabaseTools.UpdateData(data, "alliance_id", ref allianceID);
        DatabaseTools.UpdateData(data, "name", ref allianceName);
    }
}
