/*
 * Account facade built lazily on first access. Every account id here is the player's uid, so the
 * ids change only when PlayerData changes. GetUserInfo packs server and role fields into a string
 * map for callers. Gift holds gift-code pairs: DecodeGift replaces the whole set and AddGift adds
 * one pair at a time. LogoutNow sends nothing to a server and only asks the game engine for a deep
 * restart.
 */
using System.Collections.Generic;
using UnityEngine;

public class AccountManager
{
    static AccountManager instance;

    public Dictionary<string, string> Gift;

    public static AccountManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new AccountManager();
            }
            return instance;
        }
    }

    /// <summary>
    /// There is no publisher login here, so the publisher's account id is the player's uid.
    /// </summary>
    public string FunplusID
    {
        get { return PlayerData.inst.uid.ToString(); }
    }

    public string IxnelixID
    {
        get { return FunplusID; }
    }

    public void AddGift(string key, string value)
    {
        // Gift stays null until the first AddGift or a DecodeGift given a table, so AddGift
        // creates the map itself; a repeated key overwrites the earlier value.
        if (Gift == null)
        {
            Gift = new Dictionary<string, string>();
        }
        Gift[key] = value;
    }

    public void LogoutNow()
    {
        Debug.Log("[Account] logout");
        // Logging out is a deep game restart; no account call is made here.
        GameEngine.Instance.MarkRestartGame(GameEngine.LoadMode.Deep);
    }

    public Dictionary<string, string> GetUserInfo()
    {
        Dictionary<string, string> info = new Dictionary<string, string>();
        info["serverId"] = PlayerData.inst.userData.world_id.ToString();
        // The server name is "K" followed by the world id, so world 12 gives "K12".
        info["serverName"] = "K" + PlayerData.inst.userData.world_id;
        info["roleId"] = PlayerData.inst.uid.ToString();
        info["roleName"] = PlayerData.inst.userData.userName;
        DB.HeroData hero = DB.DBManager.inst.DB_hero.Get(PlayerData.inst.uid);
        // A uid with no hero row reports level 0 rather than failing.
        info["roleLevel"] = (hero == null ? 0 : hero.level).ToString();
        info["vip"] = PlayerData.inst.userData.vip.ToString();
        return info;
    }

    /// <summary>
    /// A gift code the login hands over with the account, redeemed once the city is up.
    /// </summary>
    public void DecodeGift(object orgData)
    {
        System.Collections.Hashtable gift = orgData as System.Collections.Hashtable;
        // Gift is cleared first, so a payload that is not a table leaves it null instead of
        // keeping an older gift.
        Gift = null;
        if (gift == null)
        {
            return;
        }
        Gift = new Dictionary<string, string>();
        foreach (System.Collections.DictionaryEntry entry in gift)
        {
            // Keys and values both pass through ToString, so numeric entries are stored as their
            // text.
            Gift[entry.Key.ToString()] = entry.Value.ToString();
        }
    }

    public void ShowRecommendReview()
    {
    }

    public bool CheckDeepLink()
    {
        return false;
    }

    public bool NeedToShowCertifying()
    {
        return false;
    }

    public void ShowCertifying()
    {
    }

    public void ShowVerification()
    {
        OfflineVerificationPayload.Instance.ShowVerification();
    }
}
