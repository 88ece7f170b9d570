/*
 * Shows network error boxes and acts on the player's choice, and writes diagnostic RUM and BI
 * messages to the Unity log. SendRestartGameError2RUM sets the ready-to-restart flag that
 * IsReadyRestart reports. Restart clears that flag before asking the game engine for a deep
 * reload.
 */
using System;
using I2.Loc;
using UI;
using UnityEngine;

public class NetWorkDetector
{
    static NetWorkDetector instance;

    bool readyRestart;

    public enum RestartErrorType
    {
        CheckSessionError,
        Loading,
        ServerError
    }

    public static NetWorkDetector Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new NetWorkDetector();
            }
            return instance;
        }
    }

    public bool IsReadyRestart()
    {
        return readyRestart;
    }

    public void SendRestartGameError2RUM(RestartErrorType type, string action, string msg)
    {
        readyRestart = true;
        Debug.Log(string.Format("[RUM] restart_error {0} {1} {2}", type, action, msg));
    }

    public void RestartOrQuitGame(string body, string title, string button2)
    {
        string restart = ScriptLocalization.Get("network_error_reestablish_connection_button");
        // A null button2 falls back to the localized exit text.
        string quit = button2 ?? ScriptLocalization.Get("network_error_exit_game");
        // Only the first handler restarts; both of the remaining handlers quit.
        UIManager.inst.ShowNetErrorBox(title, body, restart, quit, NetErrorBlocker.ButtonState.OK_CENTER, Restart, Quit, Quit);
    }

    public void RetryTip(Action retry, string title, string body)
    {
        string button = ScriptLocalization.Get("network_error_reestablish_connection_button");
        // retry fills every handler slot, so whichever one fires, the action is retried.
        UIManager.inst.ShowNetErrorBox(title, body, button, null, NetErrorBlocker.ButtonState.OK_CENTER, retry, retry, retry);
    }

    public void QuitGame(string title, string body)
    {
        string button = ScriptLocalization.Get("network_error_exit_game");
        UIManager.inst.ShowNetErrorBox(title, body, button, null, NetErrorBlocker.ButtonState.OK_CENTER, Quit, Quit, Quit);
    }

    public void PushBI(string eventName, string json)
    {
        Debug.Log("[BI] " + eventName + " " + json);
    }

    public void SaveRUMData(string type, string detail, string code, long a, long b, long c, string extra, long d, long e)
    {
        Debug.Log(string.Format("[RUM] {0} {1} {2}", type, detail, code));
    }

    void Restart()
    {
        // Cleared before the reload, so the new session does not start with the flag set.
        readyRestart = false;
        GameEngine.Instance.MarkRestartGame(GameEngine.LoadMode.Deep);
    }

    void Quit()
    {
        // Application.Quit does nothing in the Unity editor.
        Application.Quit();
    }
}
