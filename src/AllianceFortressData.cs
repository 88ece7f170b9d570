/*
 * Fortress data: the owner's uid and troop counts keyed by long.
 */
using System.Collections.Generic;

public class AllianceFortressData
{
    public long AcOwnerUid;

    public Dictionary<long, long> troops = new Dictionary<long, long>();
}
