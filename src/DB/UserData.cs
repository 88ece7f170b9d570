/*
 * A player's profile: ids, name, home and current worlds, alliance, gold, power, portrait, title,
 * VIP level, auction holds and relocation times. Decode merges a server row field by field and
 * keeps any field the row omits. The world helpers compare or classify the stored world ids.
 */
using System.Collections;

namespace DB
{
    public class UserData : BaseData
    {
        public long uid;
        public string language = string.Empty;
        public long world_id;
        public string userName = string.Empty;
        public long current_world_id;
        public long allianceId;
        public long gold;
        public long power;
        public long portrait;
        public string Icon = string.Empty;
        public long LordTitle;

        public string PortraitIconPath
        {
            get { return GetPortraitIconPath(portrait); }
        }

        public static string GetPortraitIconPath(long portrait)
        {
            // Portrait 3 gives "Texture/Hero/Portrait_Icon/player_portrait_icon_3".
            return "Texture/Hero/Portrait_Icon/player_portrait_icon_" + portrait;
        }

        /// <summary>
        /// A foreigner is a player away from their own kingdom.
        /// </summary>
        public bool IsForeigner
        {
            get { return world_id != current_world_id; }
        }

        public bool IsPit
        {
            // Classifies the world the player is in now, not their home world.
            get { return MapUtils.IsPitWorld(current_world_id); }
        }
        public long CTime;
        public long LastWorldID;
        public long vip;
        public Hashtable AuctionHoldGoldDic = new Hashtable();
        public RelocationData RelocationInfo;

        public override void Decode(Hashtable hashtable)
        {
            DatabaseTools.UpdateData(hashtable, "uid", ref uid);
            DatabaseTools.UpdateData(hashtable, "language", ref language);
            DatabaseTools.UpdateData(hashtable, "world_id", ref world_id);
            // The row's "name" feeds userName; string fields change only when the row's value is
            // non-null and differs.
            DatabaseTools.UpdateData(hashtable, "name", ref userName);
            DatabaseTools.UpdateData(hashtable, "current_world_id", ref current_world_id);
            DatabaseTools.UpdateData(hashtable, "alliance_id", ref allianceId);
            DatabaseTools.UpdateData(hashtable, "gold", ref gold);
            DatabaseTools.UpdateData(hashtable, "ctime", ref CTime);
            DatabaseTools.UpdateData(hashtable, "power", ref power);
            DatabaseTools.UpdateData(hashtable, "portrait", ref portrait);
            DatabaseTools.UpdateData(hashtable, "icon", ref Icon);
            DatabaseTools.UpdateData(hashtable, "lord_title", ref LordTitle);
            DatabaseTools.UpdateData(hashtable, "last_world_id", ref LastWorldID);
            DatabaseTools.UpdateData(hashtable, "vip", ref vip);
            // Replaced only when the row carries a table; otherwise the old dictionary stays.
            AuctionHoldGoldDic = hashtable["auction_hold_gold"] as Hashtable ?? AuctionHoldGoldDic;
            Hashtable relocation = hashtable["relocation"] as Hashtable;
            if (relocation != null)
            {
                // A fresh object is made each time, so fields missing from the relocation table
                // become 0 instead of keeping old values; without the table, the previous info,
                // possibly null, stays.
                RelocationInfo = new RelocationData();
                DatabaseTools.UpdateData(relocation, "go_back_time", ref RelocationInfo.goBackTime);
                DatabaseTools.UpdateData(relocation, "punish_end_time", ref RelocationInfo.punishEndTime);
            }
        }
    }
}
