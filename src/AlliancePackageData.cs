/*
 * Holds one alliance package decoded from a server hashtable. Decode fills the IDs, the type and
 * the expiry. PlayerName looks up the sender on each call. PackageInfo fetches the config entry on
 * first use and caches it in _packageInfo.
 */
using UnityEngine;
using System;
using System.Collections;
using DB;

//===== AlliancePackageData =====
public class AlliancePackageData
{
    public enum Type
    {
        Send = 0,
        Signatured = 1,
        Anonymous = 2,
        Glory = 3,
    }

    public long PackageID;
    public long InternalID;
    public long FromUID;

    public Type PackageType;
    public long Expire;

    AlliancePackageInfo _packageInfo;

    public bool IsClaim
    {
        get
        {
            // Every type except Send counts as a claim, so Signatured, Anonymous and Glory all
            // return true.
            return PackageType != Type.Send;
        }
    }

    public string PlayerName
    {
        get
        {
            var user = DBManager.inst.DB_User.Get(FromUID);
            return user.userName;
        }
    }
    public AlliancePackageInfo PackageInfo
	{
		get
		{
            if (_packageInfo == null)
            {
                _packageInfo = ConfigManager.inst.DB_AlliancePackage.GetInfo(InternalID);
            }
            return _packageInfo;
        }
	}
    //Method
    public void Decode(object data)
    {
        // A null or non-Hashtable argument returns early and leaves every field as it was.
        if (data == null) return;

        Hashtable hash = data as Hashtable;
        if (hash == null) return;

        DatabaseTools.UpdateData(hash, "gift_id", ref PackageID);
        DatabaseTools.UpdateData(hash, "gift_config_id", ref InternalID);
        DatabaseTools.UpdateData(hash, "from_uid", ref FromUID);

        // UpdateData fills a long, so the type is read into a local and then cast; a number
        // outside 0 to 3 still casts without error.
        long type = 0;
        DatabaseTools.UpdateData(hash, "type", ref type);
        PackageType = (Type)type;
        DatabaseTools.UpdateData(hash, "expire", ref Expire);
    }

}
