/*
 * Maps each loading phase of the splash screen to a progress fraction and to a localization key
 * for its tip. The fractions rise in enum order, from 0 at None to 1 at Login.
 */
using System.Collections.Generic;
using I2.Loc;

public static class SplashDataConfig
{
    public const int CACHE_BUNDLE_COUT_FRAME = 4;

    public enum Phase
    {
        None,
        Prelogin,
        BunldeInfoVersion,
        LoadBundles,
        LoadPreUI,
        LoadConfigFiles,
        OTAUpdate,
        Login
    }

    static Dictionary<Phase, float> values = new Dictionary<Phase, float>()
    {
        { Phase.None, 0f },
        { Phase.Prelogin, 0.05f },
        { Phase.BunldeInfoVersion, 0.1f },
        { Phase.LoadBundles, 0.4f },
        { Phase.LoadPreUI, 0.45f },
        { Phase.LoadConfigFiles, 0.8f },
        { Phase.OTAUpdate, 0.9f },
        { Phase.Login, 1f }
    };

    static Dictionary<Phase, string> tips = new Dictionary<Phase, string>()
    {
        { Phase.None, string.Empty },
        { Phase.Prelogin, "loading_tip_prelogin" },
        { Phase.BunldeInfoVersion, "loading_tip_version" },
        { Phase.LoadBundles, "loading_tip_bundles" },
        { Phase.LoadPreUI, "loading_tip_ui" },
        { Phase.LoadConfigFiles, "loading_tip_config" },
        { Phase.OTAUpdate, "loading_tip_update" },
        { Phase.Login, "loading_tip_login" }
    };

    public static float GetValue(Phase phase)
    {
        // Every Phase value has an entry, so the lookup throws only for a value cast from an int
        // outside the enum.
        return values[phase];
    }

    public static string GetTipFromPhaseKey(Phase phase)
    {
        // None returns an empty tip without asking ScriptLocalization.
        if (phase == Phase.None)
        {
            return string.Empty;
        }
        return ScriptLocalization.Get(tips[phase]);
    }
}
