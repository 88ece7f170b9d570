/*
 * Single lazily created instance that holds the current language code, "en" by default. The
 * alliance language and the localization list both just report that one code.
 */
using System.Collections.Generic;
using UnityEngine;

public class Language
{
    static Language instance;

    public string Current = "en";

    public static Language Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new Language();
            }
            return instance;
        }
    }

    public string GetAllianceLanguage()
    {
        return Current;
    }

    public IEnumerable<string> Localization
    {
        get
        {
            return new List<string> { Current };
        }
    }
}
