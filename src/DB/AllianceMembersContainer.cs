/*
 * Rebuilds the member dictionary from an array of rows, keyed by uid.
 */
using System.Collections;
using System.Collections.Generic;

namespace DB
{
    public class AllianceMembersContainer
    {
        public Dictionary<long, AllianceMemberData> datas = new Dictionary<long, AllianceMemberData>();

        public void Decode(ArrayList rows)
        {
            // Clearing first makes each decode a full replacement, so members absent from the
            // array drop out.
            datas.Clear();
            foreach (object row in rows)
            {
                AllianceMemberData member = new AllianceMemberData();
                member.Decode(row as Hashtable);
                // A repeated uid keeps the later row.
                datas[member.uid] = member;
            }
        }
    }
}
