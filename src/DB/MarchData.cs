using System;
using System.Collections;

namespace DB
{
    public class MarchData : BaseData
    {
        public enum MarchState
        {
            marching,
            gathering,
            encamping,
            reinforcing,
            holding_wonder,
            building,
            defending_fortress,
            demolishing_fortress,
            rallying,
            holding_ac_building,
            done
        }

        public enum MarchType
        {
            monster_attack
        }

        public long marchId;
        public long ownerUid;
        public long rallyId;
        public MarchState state;
        public bool directAttack;
        public Coordinate endLocation;
        public long superDefend;
        public long worldId;

        public bool IsSuperDefend()
        {
            return superDefend != 0;
        }

        public void Decode(object orgData)
        {
            Hashtable hashtable = orgData as Hashtable;
            if (hashtable == null)
            {
                return;
            }
            string stateName = null;
            DatabaseTools.UpdateData(hashtable, "march_id", ref marchId);
            DatabaseTools.UpdateData(hashtable, "owner_uid", ref ownerUid);
            DatabaseTools.UpdateData(hashtable, "rally_id", ref rallyId);
            DatabaseTools.UpdateData(hashtable, "super_defend", ref superDefend);
            DatabaseTools.UpdateData(hashtable, "world_id", ref worldId);
            if (DatabaseTools.UpdateData(hashtable, "state", ref stateName))
            {
                Enum.TryParse(stateName, out state);
            }
        }
    }
}
