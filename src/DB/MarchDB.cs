/*
 * Holds marches keyed by "march_id" and lists the marches one user owns.
 */
using System.Collections.Generic;

namespace DB
{
    /// <summary>
    /// The marches the player can see, by march id.
    /// </summary>
    public class MarchDB : KeyedDB<long, MarchData>
    {
        public MarchDB() : base("march_id")
        {
        }

        public List<MarchData> GetMarchListByUserId(long uid, bool includeRally)
        {
            List<MarchData> list = new List<MarchData>();
            foreach (MarchData data in Datas.Values)
            {
                // Matches on ownerUid alone, so an empty list means no march of that user is
                // stored.
                if (data.ownerUid == uid)
                {
                    list.Add(data);
                }
            }
            return list;
        }
    }
}
