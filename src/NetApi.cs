/*
 * Builds the server and CDN addresses. The API URL is read from settings on every access. The CDN
 * list is read once at construction, and NextCDN cycles through it. Config and verification image
 * URLs therefore always follow whichever CDN is current.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class NetApi
{
    private static NetApi _inst;

    private List<string> _cdns;
    private int _cdnIndex;

    public static NetApi inst
    {
        get
        {
            if (_inst == null)
            {
                _inst = new NetApi();
            }
            return _inst;
        }
    }

    private NetApi()
    {
        _cdns = SettingReader.Instance.GetCDNUrls();
        ConfigFilesVersion = string.Empty;
    }

    public string ConfigFilesVersion { get; set; }

    public object Manifest { get; set; }

    public string AdjustTracker { get; set; }

    public string ApiUrl
    {
        get
        {
            return SettingReader.Instance.GetServerUrl() + "/api";
        }
    }

    public string CDNUrl
    {
        get
        {
            // Needs at least one CDN; with an empty list this index throws.
            return _cdns[_cdnIndex];
        }
    }

    public void NextCDN()
    {
        // Wraps around, e.g. with three CDNs the index goes 0, 1, 2, 0.
        _cdnIndex = (_cdnIndex + 1) % _cdns.Count;
    }

    public string BuildLocalPath(string key)
    {
        // Joins the key under the app's persistent data folder using the platform path separator.
        return Path.Combine(Application.persistentDataPath, key);
    }

    public string BuildConfigUrl(string key)
    {
        return CDNUrl + "/config/" + key;
    }

    public string BuildVerificationImageUrl(string name)
    {
        return CDNUrl + "/verification/" + name;
    }
}
