/*
 * Supplies a lookup from source colors to replacement colors. The table is held as RGBA hex
 * strings and parsed into Unity Color keys only on first read.
 */
using UnityEngine;
using System.Collections.Generic;

public class ReplaceColor : MonoBehaviour {

    Dictionary<Color, Color> _replaceColor = new Dictionary<Color, Color>();

    /// <summary>
    /// Each entry maps a source RRGGBBAA hex string to its replacement; the "#" prefix is added at
    /// parse time.
    /// </summary>
    Dictionary<string, string> hexStrColor = new Dictionary<string, string>()
    {
        {"929292FF","DDD2B1FF"},{"CEC6B6FF","DDD2B1FF"},{"E1D9A3FF","FCFBCBFF"},{"FFFEE3FF","FFFFFFFF"},{"DFD48AFF","FFFFFFFF"},
        {"42DD23FF",          "88FB06FF"},
        {"FFD04BFF"  ,         "F1C17DFF"},          {"B8AA78FF",       "DDD2B1FF"},
        {"938656FF" ,          "FFDAA4FF"},          {"F0D484FF",      "FCFBCBFF"},          {"AA8B58FF",       "DDD2B1FF"},
        {"B7A978FF" ,          "DDD2B1FF"},          {"787878FF",      "DDD2B1FF"},          {"A5A5A5FF",        "CAC7BDFF"},
        {"A0A0A0FF" ,         "DDD2B1FF"},         {"AA8B57FF",       "DDD2B1FF"},          {"7A7A78FF",        "CACABDFF"},
        {"72633EFF" ,         "DDD2B1FF"},          {"D5D5D5FF",      "FFF9CFFF"},          {"888888FF",       "CEC6B6FF"},
        {"FD8900FF" ,         "F1C17DFF"}
    };

    public Dictionary<Color, Color> replaceColor
    {
        get
        {
            // A non-empty dictionary counts as already built. An empty one is refilled from the
            // hex table, including one assigned through the setter.
            if (_replaceColor.Count > 0)
            {
                return _replaceColor;
            }

            foreach (var item in hexStrColor)
            {
                Color newKey;
                ColorUtility.TryParseHtmlString("#" + item.Key, out newKey);
                Color value;
                ColorUtility.TryParseHtmlString("#" + item.Value, out value);

                // If two hex keys parse to the same Color, the first entry in the table is kept
                // and later ones are skipped instead of throwing.
                if (!_replaceColor.ContainsKey(newKey))
                {
                    _replaceColor.Add(newKey, value);
                }
            }
            return _replaceColor;
        }
        set { _replaceColor = value; }
    }
}
