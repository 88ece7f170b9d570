/*
 * Decodes city rows keyed by "city_id" through the DataTable base, filling owner, level, map
 * location, peace shield job, resources and block info. After every create or update it raises
 * onDataChanged and then onDataUpdate, both with the city id, and removals raise neither. GetByUid
 * scans all cities for the first one owned by a uid, or returns null.
 */
using System;
using System.Collections;

namespace DB
{
    public class CityDB : DataTable<long, CityData>
    {
        public event Action<long> onDataChanged;
        public event Action<long> onDataUpdate;

        public CityDB() : base("city_id")
        {
        }

        public CityData GetByUid(long uid)
        {
            foreach (CityData data in Datas.Values)
            {
                if (data.uid == uid)
                {
                    return data;
                }
            }
            return null;
        }

        protected override void Decode(CityData data, Hashtable row)
        {
            DatabaseTools.UpdateData(row, "city_id", ref data.cityId);
            DatabaseTools.UpdateData(row, "uid", ref data.uid);
            DatabaseTools.UpdateData(row, "level", ref data.level);
            // K, X and Y come from "world_id", "x" and "y"; cityLocation is a struct field, so
            // each ref writes straight into the stored city.
            DatabaseTools.UpdateData(row, "world_id", ref data.cityLocation.K);
            DatabaseTools.UpdateData(row, "x", ref data.cityLocation.X);
            DatabaseTools.UpdateData(row, "y", ref data.cityLocation.Y);
            DatabaseTools.UpdateData(row, "peace_shield_job_id", ref data.peaceShieldJobId);
            DatabaseTools.UpdateData(row, "food", ref data.food);
            DatabaseTools.UpdateData(row, "wood", ref data.wood);
            DatabaseTools.UpdateData(row, "ore", ref data.ore);
            DatabaseTools.UpdateData(row, "silver", ref data.silver);
            // A row without a "block_info" table keeps the previous block info.
            data.blockInfo = row["block_info"] as Hashtable ?? data.blockInfo;
        }

        protected override void OnUpdated(long key, CityData data, bool created)
        {
            if (onDataChanged != null)
            {
                onDataChanged(key);
            }
            if (onDataUpdate != null)
            {
                onDataUpdate(key);
            }
        }
    }
}
