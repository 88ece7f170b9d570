/*
 * Decodes building rows keyed by "building_id" in place through the DataTable base. OnUpdated and
 * OnRemoved both route to Publish, so listeners get the same CityMapData object either way and
 * cannot tell a create, update or removal apart from the call alone; whether the building id is
 * still in Datas tells a removal.
 */
using System;
using System.Collections;

namespace DB
{
    /// <summary>
    /// onDataChanged follows every create, update and remove; a removed row is no longer in Datas.
    /// </summary>
    public class CityMapDB : DataTable<long, CityMapData>
    {
        public event Action<CityMapData> onDataChanged;

        public CityMapDB() : base("building_id")
        {
        }

        protected override void Decode(CityMapData data, Hashtable row)
        {
            DatabaseTools.UpdateData(row, "building_id", ref data.buildingId);
            DatabaseTools.UpdateData(row, "city_id", ref data.cityId);
            DatabaseTools.UpdateData(row, "slot_id", ref data.slotId);
            DatabaseTools.UpdateData(row, "type", ref data.type);
            DatabaseTools.UpdateData(row, "level", ref data.level);
            DatabaseTools.UpdateData(row, "job_id", ref data.jobId);
            DatabaseTools.UpdateData(row, "training_job_id", ref data.trainingJobId);
            DatabaseTools.UpdateData(row, "in_building", ref data.inBuilding);
            DatabaseTools.UpdateData(row, "collect_time", ref data.collectTime);
        }

        /// <summary>
        /// created is ignored, so new and changed buildings publish the same way.
        /// </summary>
        protected override void OnUpdated(long key, CityMapData data, bool created)
        {
            Publish(data);
        }

        protected override void OnRemoved(long key, CityMapData data)
        {
            Publish(data);
        }

        private void Publish(CityMapData data)
        {
            if (onDataChanged != null)
            {
                onDataChanged(data);
            }
        }
    }
}
