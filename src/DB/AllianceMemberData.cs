/*
 * Decodes one member's uid and status from a row.
 */
using System.Collections;

namespace DB
{
    public class AllianceMemberData
    {
        public long uid;
        public int status;

        public void Decode(Hashtable row)
        {
            DatabaseTools.UpdateData(row, "uid", ref uid);
            // Status is an int, so it is read through a long seeded with the current value and
            // cast back afterward.
            long value = status;
            DatabaseTools.UpdateData(row, "status", ref value);
            status = (int)value;
        }
    }
}
