/*
 * Entrance button handler: opens the first-anniversary popup only while that activity may be
 * shown, and records the click either way.
 */
#pragma warning disable 0649
using UnityEngine;
public class FirstAnniversaryEntranceUI : MonoBehaviour
{
    public void OnEntranceClicked()
    {
        if (SuperLoginPayload.Instance.CanActivityShow("super_log_in_1_year_celebration"))
        {
            UI.UIManager.inst.OpenPopup("SuperLogin/FirstAnniversaryPopup", null);
        }
        OperationTrace.TraceClick(ClickArea.FirstAnniversary, null);
    }
}
