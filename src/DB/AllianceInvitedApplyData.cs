/*
 * Holds a single uid value and nothing else.
 */
namespace DB
{
    public class AllianceInvitedApplyData
    {
        public long uid;
    }
}
