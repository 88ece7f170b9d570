/*
 * Describes one march: its owner, rally, state, type, destination, troops, timing and optional
 * dragon. Decode merges a server row field by field and reparses the state and type names into
 * enums. It rebuilds the troops and dragon when their sub-tables are present and recomputes the
 * reciprocal of the march duration. The dragon helpers read these fields, and ownerUserName reads
 * the shared user table.
 */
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
            returning,
            done
        }

        public enum MarchType
        {
            gather,
            encamp,
            city_attack,
            encamp_attack,
            gather_attack,
            wonder_attack,
            rally_attack,
            rally,
            monster_attack,
            world_boss_attack,
            reinforce
        }

        public class TimeDuration
        {
            public long startTime;
            public long endTime;
            /// <summary>
            /// Reciprocal of endTime minus startTime: 100 and 150 give 0.02, and it is 0 when the
            /// end is not after the start.
            /// </summary>
            public float oneOverTimeDuration;
        }

        public long marchId;
        public long ownerUid;
        public long rallyId;
        public MarchState state;
        public bool directAttack;
        public Coordinate endLocation;
        public long superDefend;
        public long worldId;
        public MarchType type;
        public TroopsInfo troopsInfo = new TroopsInfo();
        public TimeDuration timeDuration = new TimeDuration();
        public bool withDragon;
        public long dragonId;
        public DragonInfo dragon = new DragonInfo();

        public string ownerUserName
        {
            get
            {
                UserData user = DBManager.inst.DB_User.Get(ownerUid);
                // Returns an empty string rather than null when the owner is not in the user
                // table.
                return user == null ? string.Empty : user.userName;
            }
        }

        public bool HasRealDragon()
        {
            return withDragon && dragon.phantomEndTime == 0;
        }

        public bool HasPhantomDragon()
        {
            // A negative phantomEndTime makes both dragon helpers false even when a dragon is
            // present.
            return withDragon && dragon.phantomEndTime > 0;
        }
        public bool trueCount;

        public bool IsSuperDefend()
        {
            return superDefend != 0;
        }

        public override void Decode(Hashtable hashtable)
        {
            string stateName = null;
            DatabaseTools.UpdateData(hashtable, "march_id", ref marchId);
            DatabaseTools.UpdateData(hashtable, "owner_uid", ref ownerUid);
            DatabaseTools.UpdateData(hashtable, "rally_id", ref rallyId);
            DatabaseTools.UpdateData(hashtable, "super_defend", ref superDefend);
            DatabaseTools.UpdateData(hashtable, "world_id", ref worldId);
            if (DatabaseTools.UpdateData(hashtable, "state", ref stateName))
            {
                // Enum.TryParse is case-sensitive here, and on an unknown name it sets the field
                // to its first member, marching or gather.
                Enum.TryParse(stateName, out state);
            }
            if (DatabaseTools.UpdateData(hashtable, "type", ref stateName))
            {
                Enum.TryParse(stateName, out type);
            }
            // A missing troops entry passes null, which TroopsInfo.Decode ignores, so the previous
            // troops are kept.
            troopsInfo.Decode(hashtable["troops"] as Hashtable);
            DatabaseTools.UpdateData(hashtable, "start_time", ref timeDuration.startTime);
            DatabaseTools.UpdateData(hashtable, "end_time", ref timeDuration.endTime);
            // Recomputed on every decode from whatever start and end times are now held, including
            // ones kept from earlier rows.
            timeDuration.oneOverTimeDuration = timeDuration.endTime > timeDuration.startTime ? 1f / (timeDuration.endTime - timeDuration.startTime) : 0f;
            Hashtable dragonData = hashtable["dragon"] as Hashtable;
            // Reset on every decode; a row without a dragon table clears withDragon but leaves the
            // old dragon fields in place.
            withDragon = dragonData != null;
            if (withDragon)
            {
                // Tendency goes through a long because UpdateData has no enum overload, and the
                // current value survives a missing field.
                long tendency = (long)dragon.tendency;
                DatabaseTools.UpdateData(dragonData, "dragon_id", ref dragonId);
                DatabaseTools.UpdateData(dragonData, "level", ref dragon.level);
                DatabaseTools.UpdateData(dragonData, "tendency", ref tendency);
                DatabaseTools.UpdateData(dragonData, "phantom_end_time", ref dragon.phantomEndTime);
                dragon.tendency = (DragonData.Tendency)tendency;
            }
        }
    }
}
