/*
 * Keeps dragons in a table whose base is passed "uid", fills each DragonData from a row, and
 * announces the key of every updated dragon.
 */
using System;
using System.Collections;

namespace DB
{
    public class DragonDB : DataTable<long, DragonData>
    {
        public event Action<long> onDataChanged;

        public DragonDB() : base("uid")
        {
        }

        protected override void Decode(DragonData data, Hashtable row)
        {
            DatabaseTools.UpdateData(row, "uid", ref data.uid);
            DatabaseTools.UpdateData(row, "level", ref data.Level);
            DatabaseTools.UpdateData(row, "march_id", ref data.MarchId);
            // Skill bars are replaced as a whole, and only when the row carries a skills table.
            if (row["skills"] is Hashtable)
            {
                data.Skills.bars = (Hashtable)row["skills"];
            }
        }

        protected override void OnUpdated(long key, DragonData data, bool created)
        {
            if (onDataChanged != null)
            {
                onDataChanged(key);
            }
        }
    }
}
