/*
 * Relocation times that UserData decodes from a user row's relocation table.
 */
namespace DB
{
    public class RelocationData
    {
        public long goBackTime;

        public long punishEndTime;
    }
}
