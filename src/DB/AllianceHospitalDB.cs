/*
 * Holds alliance hospital rows keyed by "alliance_id"; GetMyHospitalData looks up the row for the
 * current player's alliance id and returns null when there is none.
 */
using System.Collections;

namespace DB
{
    public class AllianceHospitalDB : DataTable<long, AllianceHospitalData>
    {
        public AllianceHospitalDB() : base("alliance_id")
        {
        }

        public AllianceHospitalData GetMyHospitalData()
        {
            return Get(PlayerData.inst.allianceId);
        }

        protected override void Decode(AllianceHospitalData data, Hashtable row)
        {
            DatabaseTools.UpdateData(row, "alliance_id", ref data.allianceId);
        }
    }
}
