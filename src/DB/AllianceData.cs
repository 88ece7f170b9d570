/*
 * Decodes an alliance row: its id, acronym, symbol code and honor, plus its member list.
 */
using System.Collections;

namespace DB
{
    public class AllianceData : BaseData
    {
        public long allianceId;
        public string allianceAcronym = string.Empty;
        public long allianceSymbolCode;
        public long honor;
        public AllianceMembersContainer members = new AllianceMembersContainer();

        public override void Decode(Hashtable hashtable)
        {
            DatabaseTools.UpdateData(hashtable, "alliance_id", ref allianceId);
            DatabaseTools.UpdateData(hashtable, "acronym", ref allianceAcronym);
            DatabaseTools.UpdateData(hashtable, "symbol_code", ref allianceSymbolCode);
            DatabaseTools.UpdateData(hashtable, "honor", ref honor);
            // Members are rebuilt only when the row carries a "members" array; otherwise the
            // previous member set is kept, because the container clears itself only inside its own
            // Decode.
            if (hashtable["members"] is ArrayList)
            {
                members.Decode((ArrayList)hashtable["members"]);
            }
        }
    }
}
