/*
 * A static toolbox: number and time formatting, localization lookups, JSON to and from Hashtable
 * and ArrayList trees, timed callbacks on GameEngine's coroutines, file writes, child lookup in
 * the scene tree and small game-state queries. Most methods stand alone; the UI helpers reach
 * UIManager.inst and the state queries read singletons, so they work only once those exist.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Json;
using I2.Loc;
using UnityEngine;

public static class Utils
{
    /// <summary>
    /// Linear interpolation through (x1, y1) and (x2, y2) without clamping: x1 0, x2 10, y1 100, y2
    /// 200 and x 5 give 150, while x 20 gives 300. Equal x1 and x2 return y1 instead of dividing by
    /// zero.
    /// </summary>
    public static float GraphLerp(float x1, float x2, float y1, float y2, float x)
    {
        if (x2 == x1)
        {
            return y1;
        }
        return y1 + (x - x1) / (x2 - x1) * (y2 - y1);
    }

    public static GameObject DuplicateGOB(GameObject gob, Transform parent = null, bool worldPositionStays = false)
    {
        return UnityEngine.Object.Instantiate(gob, parent != null ? parent : gob.transform.parent, worldPositionStays);
    }

    public static string XLAT(string key)
    {
        return ScriptLocalization.Get(key);
    }

    /// <summary>
    /// The arguments come in pairs: a parameter's key, then its value.
    /// </summary>
    public static string XLAT(string key, params object[] args)
    {
        Dictionary<string, string> para = new Dictionary<string, string>();
        // An odd last argument has no partner and is dropped; keys and values are turned into
        // strings, and a repeated key keeps its last value.
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            para[args[i].ToString()] = args[i + 1].ToString();
        }
        return ScriptLocalization.GetWithPara(key, para);
    }

    /// <summary>
    /// Builds a Hashtable from key, value pairs, dropping an odd last argument; a repeated key
    /// keeps its last value.
    /// </summary>
    public static Hashtable Hash(params object[] args)
    {
        Hashtable hashtable = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            hashtable[args[i]] = args[i + 1];
        }
        return hashtable;
    }

    /// <summary>
    /// "H:MM:SS", or "HH:MM:SS" padded, or "Hh Mm Ss" with units; whole days before it as "Nd "
    /// when asked. A negative time shows as zero.
    /// </summary>
    public static string FormatTime(long seconds, bool withDays = false, bool withUnits = false, bool padded = false)
    {
        // Example: 93784 seconds with days gives 1 day and 7384 left, so "1d 2:03:04"; without
        // days the hours run past 24, as in "26:03:04".
        seconds = Math.Max(0, seconds);
        long days = withDays ? seconds / 86400 : 0;
        seconds -= days * 86400;
        string format = withUnits ? "{0}h {1}m {2}s" : padded ? "{0:00}:{1:00}:{2:00}" : "{0}:{1:00}:{2:00}";
        string text = string.Format(format, seconds / 3600, seconds / 60 % 60, seconds % 60);
        return days > 0 ? days + "d " + text : text;
    }

    /// <summary>
    /// How far the egg's hatch job in the dragon lair has run: 0 with no job, 1 when it is done.
    /// </summary>
    public static float GetDragonProgress()
    {
        List<CityManager.BuildingItem> lairs = CityManager.inst.GetBuildingsByType("dragon_lair");
        // Only the first dragon_lair in the list is used, found through its mTrainingJobID.
        JobHandle job = lairs.Count == 0 ? null : JobManager.Instance.GetJob(lairs[0].mTrainingJobID);
        if (job == null)
        {
            return 0f;
        }
        // Example: a 100-second job with 25 seconds left gives 0.75; a job with no positive
        // duration counts as done.
        return job.Duration() <= 0 ? 1f : (float)(job.Duration() - job.LeftTime()) / job.Duration();
    }

    /// <summary>
    /// The action runs once after the delay on GameEngine's coroutine runner; the returned
    /// Coroutine can be passed to StopCoroutine below to cancel it before then.
    /// </summary>
    public static Coroutine ExecuteInSecs(float seconds, Action action)
    {
        return GameEngine.Instance.StartCoroutine(ExecuteAfter(seconds, action));
    }

    public static void StopCoroutine(Coroutine coroutine)
    {
        GameEngine.Instance.StopCoroutine(coroutine);
    }

    static IEnumerator ExecuteAfter(float seconds, Action action)
    {
        // WaitForSeconds counts scaled game time, so a time scale of 0 holds the action back.
        yield return new WaitForSeconds(seconds);
        action();
    }

    public static long ClientSideUnixUTCSeconds
    {
        get
        {
            return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }
    }

    public static bool IsIAPStoreEnabled
    {
        get { return true; }
    }

    public static void SetClipboardText(string text)
    {
        GUIUtility.systemCopyBuffer = text;
    }

    public static long TryParseLong(Hashtable ht, string key)
    {
        // Returns 0 for a null table, a missing or null entry, or text that does not parse as a
        // long.
        long value = 0;
        if (ht != null && ht[key] != null)
        {
            long.TryParse(ht[key].ToString(), out value);
        }
        return value;
    }

    public static void HideNetErrorWindowBlocker()
    {
        UI.UIManager.inst.HideSystemBlocker("FullScreenWait");
    }

    public static bool CheckFile(string path)
    {
        return File.Exists(path);
    }

    public static void WriteFile(string path, byte[] bytes)
    {
        // The folder chain is made first so the write works on a new path; an existing file is
        // overwritten.
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllBytes(path, bytes);
    }

    /// <summary>
    /// Gives null for null or empty text and for malformed JSON; otherwise a tree of Hashtable,
    /// ArrayList, string, bool, long or double, and null.
    /// </summary>
    public static object Json2Object(string json, bool numberAsLong)
    {
        if (string.IsNullOrEmpty(json))
        {
            return null;
        }
        try
        {
            using (JsonDocument doc = JsonDocument.Parse(json))
            {
                // The tree is built fully inside the using block because JsonElement values are no
                // longer valid once the document is disposed.
                return FromJson(doc.RootElement, numberAsLong);
            }
        }
        catch (JsonException)
        {
            return null;
        }
    }

    static object FromJson(JsonElement e, bool numberAsLong)
    {
        switch (e.ValueKind)
        {
            case JsonValueKind.Object:
                Hashtable ht = new Hashtable();
                foreach (JsonProperty p in e.EnumerateObject())
                {
                    ht[p.Name] = FromJson(p.Value, numberAsLong);
                }
                return ht;
            case JsonValueKind.Array:
                ArrayList list = new ArrayList();
                foreach (JsonElement item in e.EnumerateArray())
                {
                    list.Add(FromJson(item, numberAsLong));
                }
                return list;
            case JsonValueKind.String:
                return e.GetString();
            case JsonValueKind.Number:
                long l;
                // With numberAsLong, integers that fit in a long come back as long and others,
                // such as 1.5 or 1e30, as double; without it, every number is a double.
                if (numberAsLong && e.TryGetInt64(out l))
                {
                    return l;
                }
                return e.GetDouble();
            case JsonValueKind.True:
                return true;
            case JsonValueKind.False:
                return false;
            default:
                return null;
        }
    }

    public static string Object2Json(object obj)
    {
        StringBuilder sb = new StringBuilder();
        WriteJson(obj, sb);
        return sb.ToString();
    }

    /// <summary>
    /// The order of checks matters: strings must be caught before the IEnumerable branch, or they
    /// would be written as arrays of characters, and dictionaries before it, or they would become
    /// arrays of entries.
    /// </summary>
    static void WriteJson(object obj, StringBuilder sb)
    {
        if (obj == null)
        {
            sb.Append("null");
        }
        else if (obj is string || obj is char || obj is Enum)
        {
            // Enums are written by name, not number, and chars as one-letter strings;
            // JsonSerializer adds the quotes and escapes.
            sb.Append(JsonSerializer.Serialize(obj.ToString()));
        }
        else if (obj is bool)
        {
            sb.Append((bool)obj ? "true" : "false");
        }
        else if (obj is IFormattable && obj.GetType().IsPrimitive || obj is decimal)
        {
            // Invariant culture keeps the dot as the decimal sign: 1.5 is written as 1.5 even
            // where the culture would use a comma.
            sb.Append(((IFormattable)obj).ToString(null, CultureInfo.InvariantCulture));
        }
        else if (obj is IDictionary)
        {
            sb.Append('{');
            bool first = true;
            foreach (DictionaryEntry entry in (IDictionary)obj)
            {
                sb.Append(first ? "" : ",").Append(JsonSerializer.Serialize(entry.Key.ToString())).Append(':');
                WriteJson(entry.Value, sb);
                first = false;
            }
            sb.Append('}');
        }
        else if (obj is IEnumerable)
        {
            sb.Append('[');
            bool first = true;
            foreach (object item in (IEnumerable)obj)
            {
                sb.Append(first ? "" : ",");
                WriteJson(item, sb);
                first = false;
            }
            sb.Append(']');
        }
        else
        {
            sb.Append('{');
            bool first = true;
            // Only public instance fields are written; properties are left out.
            foreach (FieldInfo f in obj.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                sb.Append(first ? "" : ",").Append(JsonSerializer.Serialize(f.Name)).Append(':');
                WriteJson(f.GetValue(obj), sb);
                first = false;
            }
            sb.Append('}');
        }
    }
    public static bool IsDebugTest = false;

    public static bool isDebugTest
    {
        get { return IsDebugTest; }
    }

    /// <summary>
    /// A type of the game by its name; a nested type is written Outer+Inner.
    /// </summary>
    public static Type GetType(string typeName)
    {
        // Looks only in the assembly that holds Utils; a null or empty name gives null, and so
        // does an unknown name.
        return string.IsNullOrEmpty(typeName) ? null : typeof(Utils).Assembly.GetType(typeName);
    }

    public static void SetActive(GameObject go, bool active)
    {
        if (go != null)
        {
            go.SetActive(active);
        }
    }

    public static void SetLayer(GameObject go, int layer)
    {
        // Recurses, so the whole subtree takes the layer, not just go.
        go.layer = layer;
        foreach (Transform child in go.transform)
        {
            SetLayer(child.gameObject, layer);
        }
    }

    public static GameObject FindChild(GameObject go, string name)
    {
        // Depth-first: each child is checked, then its whole subtree, before the next sibling, so
        // the first match in that order wins; go itself is never compared.
        foreach (Transform child in go.transform)
        {
            GameObject found = child.name == name ? child.gameObject : FindChild(child.gameObject, name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    public static void PopUpCommingSoon()
    {
        UI.UIManager.inst.toast.Show(XLAT("toast_coming_soon"));
    }

    public static string GetRomaNumeralsBelowTen(int number)
    {
        string[] numerals = { string.Empty, "I", "II", "III", "IV", "V", "VI", "VII", "VIII", "IX" };
        // Example: 4 gives "IV"; 0, negatives and 10 or more come back as plain digits, as in
        // "12".
        return number > 0 && number < numerals.Length ? numerals[number] : number.ToString();
    }

    public static QuestRewardAgent GetRewardAgent(long questId)
    {
        return new QuestRewardAgent(questId);
    }

    public static void ShowItemTip(long itemId, Transform anchor)
    {
        ItemStaticInfo item = ConfigManager.inst.DB_Items.GetItem(itemId);
        if (item != null)
        {
            UI.UIManager.inst.toast.Show(XLAT(item.ID + "_name"));
        }
    }

    public static void SetItemBackground(UITexture background, long itemId)
    {
        BuilderFactory.Instance.HandyBuild(background, GetUITextPath() + "item_background", null, true, false);
    }

    public static string FormatThousands(string number)
    {
        long value;
        // Example: "1234567" becomes "1,234,567"; text that is not a whole long comes back
        // unchanged.
        return long.TryParse(number, out value) ? value.ToString("N0", System.Globalization.CultureInfo.InvariantCulture) : number;
    }

    public static string GetResoureSpriteName(string resourceName)
    {
        return "icon_" + resourceName;
    }

    public static string GetUITextPath()
    {
        return "Texture/GUI_Textures/";
    }

    /// <summary>
    /// The seven-days event is for an account's first seven days, and its screen shows once a day.
    /// </summary>
    public static bool IsShowSevenDay()
    {
        int now = NetServerTime.inst.ServerTimestamp;
        // Both conditions must hold: fewer than 7 days since the account's CTime by server time,
        // and the stored last-shown time falls on another day.
        return now - PlayerData.inst.userData.CTime < 7 * 86400 && !NetServerTime.inst.IsToday(PlayerPrefsEx.GetIntByUid("seven_days_show_time", 0));
    }

    public static bool IsSignedIn()
    {
        DB.StatsData signIn = DB.DBManager.inst.DB_Stats.Get("sign_in_time");
        return signIn != null && NetServerTime.inst.IsToday(signIn.count);
    }

    public static void ShowMonthlySpecialStore()
    {
        UI.UIManager.inst.OpenDlg("IAP/MonthlySpecialStoreDlg", null, true, true, true);
    }

    public static void ShowRecommendIAPPackagePopupByPolicy()
    {
    }

    /// <summary>
    /// Lays count points on a grid centred on center, maxInLine per row; rows go downward, and a
    /// short last row is centred on its own. Example: count 5, maxInLine 3 and gaps of 10 give x
    /// -10, 0 and 10 at y +5, then x -5 and 5 at y -5.
    /// </summary>
    public static void ArrangePositionMode2(Vector3 center, int count, float gapX, float gapY, ref List<Vector3> positions, int maxInLine)
    {
        positions.Clear();
        int rows = (count + maxInLine - 1) / maxInLine;
        for (int i = 0; i < count; i++)
        {
            int row = i / maxInLine;
            int inRow = Math.Min(maxInLine, count - row * maxInLine);
            positions.Add(new Vector3(center.x + (i % maxInLine - (inRow - 1) / 2f) * gapX, center.y - (row - (rows - 1) / 2f) * gapY, center.z));
        }
    }

    public static Color GetColorFromHex(uint hex)
    {
        // Reads 0xRRGGBB; bits above the lowest 24 are ignored and alpha is always 1. Example:
        // 0xFF8000 gives red 1, green about 0.5, blue 0.
        return new Color(((hex >> 16) & 0xff) / 255f, ((hex >> 8) & 0xff) / 255f, (hex & 0xff) / 255f);
    }

    public static string ConvertNumberToNormalString(long number)
    {
        return number.ToString("N0", CultureInfo.InvariantCulture);
    }

    public static string FormatShortThousandsLong(long number)
    {
        // Thousands are cut, not rounded: 1999 gives "1K" and 999 stays "999".
        return number >= 1000 ? (number / 1000).ToString(CultureInfo.InvariantCulture) + "K" : number.ToString(CultureInfo.InvariantCulture);
    }

    public static long FloorToLong(double value)
    {
        return (long)Math.Floor(value);
    }

    public static long GetGroupQuestCurrentStep()
    {
        var info = ConfigManager.inst.DB_QuestGroup.GetData(DB.DBManager.inst.DB_Quest.CurrentGroupQuestID);
        // Returns 0 when no config row matches the current group quest ID.
        return info == null ? 0 : info.Rank;
    }
}
