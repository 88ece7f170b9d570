using System;

namespace DB
{
    /// <summary>
    /// The alliances the player can see, by alliance id.
    /// </summary>
    public class AllianceDB : KeyedDB<long, AllianceData>
    {
        public event Action<long> onDataChanged;

        public AllianceDB() : base("alliance_id")
        {
        }

        protected override void OnUpdated(long key, AllianceData data, bool created)
        {
            if (onDataChanged != null)
            {
                onDataChanged(key);
            }
        }
    }
}
