/*
 * A rally's id and the marches that joined it, rebuilt from the slot list whenever a row carries
 * one.
 */
using System.Collections;
using System.Collections.Generic;

namespace DB
{
    public class RallyData : BaseData
    {
        public class SlotInfo
        {
            public long marchId;
        }

        public long rallyId;

        /// <summary>
        /// The marches that joined the rally, by their owner's uid.
        /// </summary>
        public Dictionary<long, SlotInfo> slotsInfo_joined = new Dictionary<long, SlotInfo>();

        public override void Decode(Hashtable hashtable)
        {
            ArrayList joined = null;
            DatabaseTools.UpdateData(hashtable, "rally_id", ref rallyId);
            if (DatabaseTools.UpdateData(hashtable, "slots_info_joined", ref joined))
            {
                // The ArrayList overload returns true whenever the list is present, so the
                // dictionary is rebuilt from scratch each time.
                slotsInfo_joined.Clear();
                foreach (object slot in joined)
                {
                    long uid;
                    SlotInfo info = new SlotInfo();
                    DatabaseTools.UpdateData(slot, "march_id", out info.marchId);
                    DatabaseTools.UpdateData(slot, "uid", out uid);
                    // A slot without a uid, or one that is not a table, lands under 0, and when
                    // uids repeat the last slot wins.
                    slotsInfo_joined[uid] = info;
                }
            }
        }
    }
}
