using System.Collections;

namespace DB
{
    public class CityData : BaseData
    {
        public long cityId;
        public Hashtable blockInfo;

        public override void Decode(Hashtable data)
        {
            DatabaseTools.UpdateData(data, "city_id", ref cityId);
            blockInfo = data["block_info"] as Hashtable ?? blockInfo;
        }
    }
}
