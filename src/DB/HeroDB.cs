/*
 * Keeps heroes in a table whose base is passed "uid". It decodes each row's uid and level and
 * raises onDataChanged with the hero's key after every update, whether the hero is new or not.
 */
using System;
using System.Collections;

namespace DB
{
    public class HeroDB : DataTable<long, HeroData>
    {
        public event Action<long> onDataChanged;

        public HeroDB() : base("uid")
        {
        }

        protected override void Decode(HeroData data, Hashtable row)
        {
            DatabaseTools.UpdateData(row, "uid", ref data.uid);
            DatabaseTools.UpdateData(row, "level", ref data.level);
        }

        protected override void OnUpdated(long key, HeroData data, bool created)
        {
            if (onDataChanged != null)
            {
                onDataChanged(key);
            }
        }
    }
}
