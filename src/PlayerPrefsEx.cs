/*
 * Wraps PlayerPrefs. The ByUid variants put the current player's uid in front of the key, so each
 * account on a device keeps its own values. HasKey and SetInt use the key as given.
 */
using UnityEngine;

public static class PlayerPrefsEx
{
    public static bool HasKey(string key)
    {
        return PlayerPrefs.HasKey(key);
    }

    public static void SetInt(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
    }

    public static void SetIntByUid(string key, int value)
    {
        PlayerPrefs.SetInt(KeyByUid(key), value);
    }

    public static int GetIntByUid(string key, int defaultValue = 0)
    {
        return PlayerPrefs.GetInt(KeyByUid(key), defaultValue);
    }

    public static void SetStringByUid(string key, string value)
    {
        PlayerPrefs.SetString(KeyByUid(key), value);
    }

    public static string GetStringByUid(string key)
    {
        return PlayerPrefs.GetString(KeyByUid(key), string.Empty);
    }

    public static void Save()
    {
        PlayerPrefs.Save();
    }

    /// <summary>
    /// For example, uid 42 and key "music" give "42_music". Before the uid is set, the prefix is
    /// "0_".
    /// </summary>
    private static string KeyByUid(string key)
    {
        return PlayerData.inst.uid + "_" + key;
    }
}
