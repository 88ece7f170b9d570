/*
 * Keeps an on-screen log viewer alive across scene loads and draws each LogPipeline.LogItem as an
 * IMGUI button showing its title. Clicking flips the item's own isExpand flag, so the expanded
 * state survives redraws. Expanded exceptions show the message and stack trace in red.
 */
using UnityEngine;

public class LogConsole : MonoBehaviour
{
    string _logFilter;

    public float width = 500;
    public float height = 300;
    public float itemHeight = 30;
    public int maxCount = 200;

    int _logLevel = 2;

    Vector2 _scrollPosition;

    void Awake()
    {
        _logLevel = D.Level;
        _logFilter = D.Filter;
        DontDestroyOnLoad(gameObject);
    }
    void LogItemRenderer(LogPipeline.LogItem item)
    {
        if (GUILayout.Button(item.logTitle, GUILayout.Width(width), GUILayout.Height(itemHeight)))
        {
            item.isExpand = !item.isExpand;
        }
        if (item.isExpand)
        {
            if (item.type == LogType.Exception)
            {
                GUILayout.Label(string.Format("<color=#FF0000>[Exception]{0}\n{1}</color>", item.logString, item.stackTrace), GUILayout.Width(width));
            }
            else
            {
                GUILayout.Label(item.logString, GUILayout.Width(width));
            }
        }

    }
}
