/*
 * A lazily created singleton answers device questions from Unity's Application and Screen; both
 * notch checks pair a platform test with one shared safe-area test.
 */
using UnityEngine;

/// <summary>
/// Device queries. A notch is told by a safe area smaller than the screen.
/// </summary>
public class NativeManager
{
    private static NativeManager _inst;

    public static NativeManager inst
    {
        get
        {
            if (_inst == null)
            {
                _inst = new NativeManager();
            }
            return _inst;
        }
    }

    public string AppMajorVersion
    {
        get { return Application.version; }
    }

    public bool IsIPHONEXFamily()
    {
        return Application.platform == RuntimePlatform.IPhonePlayer && HasNotch();
    }

    public bool IsAndroidX()
    {
        return Application.platform == RuntimePlatform.Android && HasNotch();
    }

    private bool HasNotch()
    {
        // With a 1080x2200 safe area on a 1080x2340 screen the height test holds, so a notch is
        // reported; a full-screen safe area reports none.
        Rect safe = Screen.safeArea;
        return safe.width < Screen.width || safe.height < Screen.height;
    }
}
