/*
 * Decode merges a server row into these fields one at a time, with x and y giving the map
 * position.
 */
using System.Collections;

namespace DB
{
    /// <summary>
    /// A kingdom's throne: its owner, its king, and its state with the times the state and sub-state
    /// change.
    /// </summary>
    public class WonderData : BaseData
    {
        public long WORLD_ID;
        public string State = string.Empty;
        public string SubState = string.Empty;
        public long OWNER_UID;
        public long OWNER_ALLIANCE_ID;
        public long KING_UID;
        public long KING_ALLIANCE_ID;
        public long StateChangeTime;
        public long Sub_State_Change_Time;
        public long X;
        public long Y;

        public override void Decode(Hashtable hashtable)
        {
            // Each field keeps its old value when the row omits it, and the strings start empty so
            // they are not null before a row sets them.
            DatabaseTools.UpdateData(hashtable, "world_id", ref WORLD_ID);
            DatabaseTools.UpdateData(hashtable, "state", ref State);
            DatabaseTools.UpdateData(hashtable, "sub_state", ref SubState);
            DatabaseTools.UpdateData(hashtable, "owner_uid", ref OWNER_UID);
            DatabaseTools.UpdateData(hashtable, "owner_alliance_id", ref OWNER_ALLIANCE_ID);
            DatabaseTools.UpdateData(hashtable, "king_uid", ref KING_UID);
            DatabaseTools.UpdateData(hashtable, "king_alliance_id", ref KING_ALLIANCE_ID);
            DatabaseTools.UpdateData(hashtable, "state_change_time", ref StateChangeTime);
            DatabaseTools.UpdateData(hashtable, "sub_state_change_time", ref Sub_State_Change_Time);
            // A row that carries neither x nor y leaves the stored position unchanged.
            DatabaseTools.UpdateData(hashtable, "x", ref X);
            DatabaseTools.UpdateData(hashtable, "y", ref Y);
        }
    }
}
