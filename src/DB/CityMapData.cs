namespace DB
{
    /// <summary>
    /// One building of a city: where it stands, its level, its running building job, and when its
    /// produce was last collected.
    /// </summary>
    public class CityMapData : BaseData
    {
        public long buildingId;
        public long cityId;
        public long slotId;
        public string type;
        public long level;
        public long jobId;
        public long trainingJobId;
        public long inBuilding;
        public long collectTime;
    }
}
