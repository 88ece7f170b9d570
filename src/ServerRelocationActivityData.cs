/*
 * Decodes the relocation event's server reply: the minimum register day, the stronghold level and
 * the list of target worlds. Each world is kept as a ServerRelocationData that holds only its
 * world id.
 */
using System.Collections;
using System.Collections.Generic;
using DB;

public class ServerRelocationActivityData
{
    public enum ServerState
    {
        Peace,
        Warring,
        InWar
    }

    public List<ServerRelocationData> DataList = new List<ServerRelocationData>();

    public long MinRegisterDay;

    public long StrongholdLevel;

    public void Decode(object orgData)
    {
        Hashtable data = orgData as Hashtable;
        // A payload that is not a Hashtable leaves every previous value untouched.
        if (data == null)
        {
            return;
        }
        DatabaseTools.UpdateData(data, "min_register_day", ref MinRegisterDay);
        DatabaseTools.UpdateData(data, "stronghold_level", ref StrongholdLevel);
        ArrayList worlds = data["worlds"] as ArrayList;
        // This is cleared before worlds is checked, so a reply without a worlds list leaves
        // DataList empty.
        DataList.Clear();
        for (int i = 0; worlds != null && i < worlds.Count; i++)
        {
            ServerRelocationData world = new ServerRelocationData();
            DatabaseTools.UpdateData(worlds[i].ToString(), ref world.WorldID);
            DataList.Add(world);
        }
    }
}
