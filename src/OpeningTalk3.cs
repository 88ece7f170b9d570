/*
 * Third dialog step. A click plays the airship sound, closes the dialog and asks the board for
 * reinforcements.
 */
using UnityEngine;
using UI;

public class OpeningTalk3 : MonoBehaviour
{
    void Awake ()
    {
        AudioManager.Instance.PlaySound("sfx_opening_dialog_3", false);
    }
    public void OnClickHandle() {
        AudioManager.Instance.PlaySound("sfx_opening_3_airship");
        Destroy(this.gameObject);
        OpeningCinematicManager.Instance.board.RequestReinforce();
    }
}
