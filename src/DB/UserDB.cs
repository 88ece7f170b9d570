using System;
using System.Collections;

namespace DB
{
    /// <summary>
    /// The players the player can see, by uid; the player's own row also updates PlayerData.userData.
    /// </summary>
    public class UserDB : KeyedDB<long, UserData>
    {
        public event Action<long> onDataChanged;

        public UserDB() : base("uid")
        {
        }

        protected override void Decode(UserData data, Hashtable row)
        {
            base.Decode(data, row);
            if (data.uid == PlayerData.inst.uid)
            {
                PlayerData.inst.userData.Decode(row);
            }
        }

        protected override void OnUpdated(long key, UserData data, bool created)
        {
            if (onDataChanged != null)
            {
                onDataChanged(key);
            }
        }
    }
}
