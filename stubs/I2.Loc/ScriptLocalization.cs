// Stand-in for the I2 Localization plugin: looks terms up in the current language's terms, which the
// game's loading code hands over with SetTerms, then in the terms the app ships (Resources/I2Languages).
// A missing term gives null, as I2's lookup does.
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace I2.Loc
{
    public static class ScriptLocalization
    {
        static Dictionary<string, string> terms = new Dictionary<string, string>();
        static Dictionary<string, string> builtIn;

        public static void SetTerms(Dictionary<string, string> languageTerms)
        {
            terms = languageTerms ?? new Dictionary<string, string>();
        }

        public static string Get(string term, bool fixForRTL = true)
        {
            if (builtIn == null)
            {
                TextAsset asset = Resources.Load<TextAsset>("I2Languages");
                builtIn = asset == null ? new Dictionary<string, string>() : JsonSerializer.Deserialize<Dictionary<string, string>>(asset.text);
            }
            string text;
            if (term == null)
            {
                return null;
            }
            return terms.TryGetValue(term, out text) || builtIn.TryGetValue(term, out text) ? text : null;
        }

        // Each {key} in the term's text is replaced by the parameter of that key.
        public static string GetWithPara(string term, Dictionary<string, string> para, bool fixForRTL = true)
        {
            string text = Get(term, fixForRTL);
            if (text != null && para != null)
            {
                foreach (KeyValuePair<string, string> pair in para)
                {
                    text = text.Replace("{" + pair.Key + "}", pair.Value);
                }
            }
            return text;
        }

        // {0}, {1}... in the term's text are replaced by the contents in order.
        public static string GetWithMultyContents(string term, bool fixForRTL, params string[] contents)
        {
            string text = Get(term, fixForRTL);
            if (text != null && contents != null)
            {
                for (int i = 0; i < contents.Length; i++)
                {
                    text = text.Replace("{" + i + "}", contents[i]);
                }
            }
            return text;
        }
    }
}
