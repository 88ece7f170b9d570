/*
 * Lazily created singleton that reads player settings from PlayerPrefs.
 */
using UnityEngine;

public class SettingManager
{
    private static SettingManager _instance;

    public static SettingManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new SettingManager();
            }
            return _instance;
        }
    }

    public bool IsEnvironmentOff
    {
        // Only a stored 1 counts as off; with no key the default 0 gives false.
        get { return PlayerPrefs.GetInt("setting_environment_off", 0) == 1; }
    }
}
