/*
 * Translates a language identifier into the SDK's FunplusLanguage value and passes it to
 * FunplusSdk. Init fills two lookup tables once per instance: one keyed by Unity SystemLanguage
 * enum names, the other by short language codes. SetBiLanguage reads either the device language or
 * the player's stored language. GetLanguage resolves it against the name table first and the code
 * table second, defaulting to English.
 */
using System.Collections.Generic;
using Funplus;
using UnityEngine;

public class LanguageSDK
{
    private static LanguageSDK _instance = null;
    /// <summary>
    /// Created on first access and reused afterwards; the constructor stays public, so separate
    /// instances can also be made.
    /// </summary>
    public static LanguageSDK Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new LanguageSDK();
            }
            return _instance;
        }
    }

    private Dictionary<string, FunplusLanguage> _languageMap = new Dictionary<string, FunplusLanguage>();
    private Dictionary<string, FunplusLanguage> _languageCodeMap = new Dictionary<string, FunplusLanguage>();

    public LanguageSDK()
    {
        Init();
    }

    /// <summary>
    /// Lookups are exact and case-sensitive: zh-CN resolves, but zh-cn, EN or a bare zh fall back
    /// to English, as do null and empty input.
    /// </summary>
    private FunplusLanguage GetLanguage(string local)
    {
        if (string.IsNullOrEmpty(local))
        {
            return FunplusLanguage.English;
        }
        if (_languageMap.ContainsKey(local))
        {
            return _languageMap[local];
        }
        if (_languageCodeMap.ContainsKey(local))
        {
            return _languageCodeMap[local];
        }
        return FunplusLanguage.English;
    }
    public void SetBiLanguage(bool isGameLanguage = false)
    {
        // Editor runs skip the SDK call entirely.
        if (Application.isEditor)
        {
            return;
        }
        // SystemLanguage.ToString yields enum names such as ChineseSimplified, which match the
        // keys of the first table.
        string language = Application.systemLanguage.ToString();
        if (isGameLanguage)
        {
            // The stored player value is looked up the same way, so it resolves whether it holds
            // an enum name or one of the codes.
            language = PlayerData.inst.userData.language;
        }
        FunplusSdk.Instance.setGameLanguage(GetLanguage(language));
    }

    private void Init()
    {
        // Add throws on a repeated key, so each name or code may appear only once per table.
        // Chinese and ChineseSimplified both map to SimplifiedChinese.
        _languageMap.Add(SystemLanguage.Chinese.ToString(), FunplusLanguage.SimplifiedChinese);
        _languageMap.Add(SystemLanguage.ChineseSimplified.ToString(), FunplusLanguage.SimplifiedChinese);
        _languageMap.Add(SystemLanguage.ChineseTraditional.ToString(), FunplusLanguage.TraditionalChinese);
        _languageMap.Add(SystemLanguage.Arabic.ToString(), FunplusLanguage.Arabic);
        _languageMap.Add(SystemLanguage.Dutch.ToString(), FunplusLanguage.Dutch);
        _languageMap.Add(SystemLanguage.English.ToString(), FunplusLanguage.English);
        _languageMap.Add(SystemLanguage.French.ToString(), FunplusLanguage.French);
        _languageMap.Add(SystemLanguage.German.ToString(), FunplusLanguage.German);
        _languageMap.Add(SystemLanguage.Indonesian.ToString(), FunplusLanguage.Indonesian);
        _languageMap.Add(SystemLanguage.Italian.ToString(), FunplusLanguage.Italian);
        _languageMap.Add(SystemLanguage.Japanese.ToString(), FunplusLanguage.Japanese);
        _languageMap.Add(SystemLanguage.Korean.ToString(), FunplusLanguage.Korean);
        _languageMap.Add(SystemLanguage.Norwegian.ToString(), FunplusLanguage.Norwegian);
        _languageMap.Add(SystemLanguage.Polish.ToString(), FunplusLanguage.Polish);
        _languageMap.Add(SystemLanguage.Portuguese.ToString(), FunplusLanguage.Portuguese);
        _languageMap.Add(SystemLanguage.Russian.ToString(), FunplusLanguage.Russian);
        _languageMap.Add(SystemLanguage.Spanish.ToString(), FunplusLanguage.Spanish);
        _languageMap.Add(SystemLanguage.Swedish.ToString(), FunplusLanguage.Swedish);
        _languageMap.Add(SystemLanguage.Thai.ToString(), FunplusLanguage.Thai);
        _languageMap.Add(SystemLanguage.Turkish.ToString(), FunplusLanguage.Turkish);
        // Only these codes are recognised. There is no plain zh entry, so any other form needs its
        // own line here.
        _languageCodeMap.Add("zh-CN", FunplusLanguage.SimplifiedChinese);
        _languageCodeMap.Add("zh-TW", FunplusLanguage.TraditionalChinese);
        _languageCodeMap.Add("nl", FunplusLanguage.Dutch);
        _languageCodeMap.Add("en", FunplusLanguage.English);
        _languageCodeMap.Add("fr", FunplusLanguage.French);
        _languageCodeMap.Add("de", FunplusLanguage.German);
        _languageCodeMap.Add("id", FunplusLanguage.Indonesian);
        _languageCodeMap.Add("pt", FunplusLanguage.Portuguese);
        _languageCodeMap.Add("it", FunplusLanguage.Italian);
        _languageCodeMap.Add("ja", FunplusLanguage.Japanese);
        _languageCodeMap.Add("ko", FunplusLanguage.Korean);
        _languageCodeMap.Add("no", FunplusLanguage.Norwegian);
        _languageCodeMap.Add("pl", FunplusLanguage.Polish);
        _languageCodeMap.Add("ru", FunplusLanguage.Russian);
        _languageCodeMap.Add("es", FunplusLanguage.Spanish);
        _languageCodeMap.Add("sv", FunplusLanguage.Swedish);
        _languageCodeMap.Add("th", FunplusLanguage.Thai);
        _languageCodeMap.Add("tr", FunplusLanguage.Turkish);
        _languageCodeMap.Add("ar", FunplusLanguage.Arabic);
    }
}
