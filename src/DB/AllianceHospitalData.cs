/*
 * Row for one alliance hospital, holding only its alliance id.
 */
namespace DB
{
    public class AllianceHospitalData : BaseData
    {
        public long allianceId;
    }
}
