/*
 * Draws the server timestamp from NetServerTime as a large white label at the screen's top-left on
 * every GUI event.
 */
using UnityEngine;

public class ServerTimeDisplayer : MonoBehaviour
{
    public void OnGUI() 
    {
        GUIStyle lableStyle = new GUIStyle();
        lableStyle.normal.background = null;
        lableStyle.normal.textColor = Color.white;
        lableStyle.fontSize = 100;

        GUILayout.BeginVertical();
        GUILayout.Label("ServerTime : " + NetServerTime.inst.ServerTimestamp, lableStyle);
        GUILayout.EndVertical();
    }
}
