/*
 * Holds one city's id, owner uid, level, map coordinate, peace shield job id, four resource
 * amounts and raw block info table.
 */
namespace DB
{
    public class CityData : BaseData
    {
        public long cityId;
        public long uid;
        public long level;
        public Coordinate cityLocation;
        public long peaceShieldJobId;
        public long food;
        public long wood;
        public long ore;
        public long silver;
        public System.Collections.Hashtable blockInfo;
    }
}
