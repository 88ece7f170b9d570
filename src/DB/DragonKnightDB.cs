/*
 * Keeps dragon knights in a table whose base is passed "uid". It decodes each row's level, talent
 * points, forge job, dungeon end time and spirit. Listeners of onDataChanged receive the whole
 * updated record rather than its key.
 */
using System;
using System.Collections;

namespace DB
{
    public class DragonKnightDB : DataTable<long, DragonKnightData>
    {
        public event Action<DragonKnightData> onDataChanged;

        public DragonKnightDB() : base("uid")
        {
        }

        /// <summary>
        /// Id 0 is the player's own knight.
        /// </summary>
        public DragonKnightData GetDragonKnightData(long uid)
        {
            // Any nonzero uid is looked up unchanged.
            return Get(uid == 0 ? PlayerData.inst.uid : uid);
        }

        protected override void Decode(DragonKnightData data, Hashtable row)
        {
            // The row's "uid" lands in UserId, and fields absent from a row keep their previous
            // values.
            DatabaseTools.UpdateData(row, "uid", ref data.UserId);
            DatabaseTools.UpdateData(row, "level", ref data.Level);
            DatabaseTools.UpdateData(row, "talent_point", ref data.TalentPoint);
            DatabaseTools.UpdateData(row, "forge_job_id", ref data.ForgeJobId);
            DatabaseTools.UpdateData(row, "dungeon_end_time", ref data.CurrentDungeonEndTime);
            DatabaseTools.UpdateData(row, "spirit", ref data.Spirit);
        }

        protected override void OnUpdated(long key, DragonKnightData data, bool created)
        {
            if (onDataChanged != null)
            {
                onDataChanged(data);
            }
        }
    }
}
