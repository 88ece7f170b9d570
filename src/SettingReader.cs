/*
 * Reads the bundled "settings" JSON text asset once, on first access to Instance, and serves its
 * values. Plain keys come through Get; the defines list, the CDN list and the adjust and reyun
 * sections, wrapped in AdjustInfo and ReYunInfo, are read separately. If the file is missing or
 * cannot be parsed, an error is logged and an empty table is used. Every getter still answers,
 * with empty strings, while IsReady stays false and Adjust and ReYun stay null.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SettingReader
{
    public class AdjustInfo
    {
        public bool isEnable;
        private List<string> _normal = new List<string>();
        private List<long> _secret = new List<long>();

        public AdjustInfo(Hashtable ht)
        {
            if (ht == null)
            {
                return;
            }
            // Only a boxed true enables it; a string such as "true", or a missing key, leaves it
            // false.
            isEnable = true.Equals(ht["enable"]);
            foreach (object item in ht["normal"] as ArrayList ?? new ArrayList())
            {
                _normal.Add(item.ToString());
            }
            foreach (object item in ht["secret"] as ArrayList ?? new ArrayList())
            {
                // Each secret entry must be the text of a whole number; long.Parse throws on
                // anything else, which ends construction.
                _secret.Add(long.Parse(item.ToString()));
            }
        }

        public List<string> GetNormal()
        {
            // Returns the stored list itself, so any change a caller makes shows up in later
            // calls.
            return _normal;
        }

        public List<long> GetSecret()
        {
            return _secret;
        }
    }

    public class ReYunInfo
    {
        public bool isEnable;
        private string _appToken;

        public ReYunInfo(Hashtable ht)
        {
            if (ht == null)
            {
                return;
            }
            isEnable = true.Equals(ht["enable"]);
            // A missing or non-string app_token gives an empty string.
            _appToken = ht["app_token"] as string ?? string.Empty;
        }

        public string GetAppToken()
        {
            return _appToken;
        }
    }

    private static SettingReader _instance;

    private Hashtable _settings;
    private List<string> _defines = new List<string>();

    public AdjustInfo Adjust { get; private set; }
    public ReYunInfo ReYun { get; private set; }

    public static SettingReader Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new SettingReader();
            }
            return _instance;
        }
    }

    private SettingReader()
    {
        TextAsset asset = Resources.Load<TextAsset>("settings");
        _settings = asset == null ? null : Utils.Json2Object(asset.text, true) as Hashtable;
        if (_settings == null)
        {
            D.error("settings file missing or invalid");
            _settings = new Hashtable();
            return;
        }
        foreach (object item in _settings["defines"] as ArrayList ?? new ArrayList())
        {
            _defines.Add(item.ToString());
        }
        // A missing section passes null, which gives an info object with isEnable false.
        Adjust = new AdjustInfo(_settings["adjust"] as Hashtable);
        ReYun = new ReYunInfo(_settings["reyun"] as Hashtable);
        IsReady = true;
    }

    public bool IsReady { get; private set; }

    private string Get(string key)
    {
        object value = _settings[key];
        // A missing key gives an empty string; any other value gives its ToString text, so a
        // numeric setting comes back as digits.
        return value == null ? string.Empty : value.ToString();
    }

    public bool HasDefine(string define)
    {
        // Exact, case-sensitive match against the defines list.
        return _defines.Contains(define);
    }

    public string GetServerUrl()
    {
        return Get("server");
    }

    public List<string> GetCDNUrls()
    {
        List<string> urls = new List<string>();
        foreach (object item in _settings["cdn"] as ArrayList ?? new ArrayList())
        {
            urls.Add(item.ToString());
        }
        // With no cdn entries the server URL becomes the only entry, and it is empty when server
        // is missing too.
        if (urls.Count == 0)
        {
            urls.Add(GetServerUrl());
        }
        return urls;
    }

    public string GetRumTag()
    {
        return Get("rum_tag");
    }

    public string GetServerChannel()
    {
        return Get("server_channel");
    }

    public string GetVersionFlag()
    {
        return Get("version_flag");
    }

    public string GetIAPChannel()
    {
        return Get("iap_channel");
    }

    public string GetEnvironment()
    {
        return Get("environment");
    }

    public string GetWechatAppId()
    {
        return Get("wechat_app_id");
    }

    public string GetBundleID()
    {
        return Get("bundle_id");
    }

    public string GetWechatURL()
    {
        return Get("wechat_url");
    }

    public string GetU8PaymentAppId(string channel, string vne)
    {
        // For example, channel "a" and vne "b" read the key u8_payment_app_id_a_b.
        return Get("u8_payment_app_id_" + channel + "_" + vne);
    }

    public bool AdjustEnable()
    {
        // Adjust is null when the settings file failed to load, and this check treats that as
        // disabled.
        return Adjust != null && Adjust.isEnable;
    }
}
