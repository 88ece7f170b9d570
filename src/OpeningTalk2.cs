/*
 * Second dialog step. It plays its line on creation; a click plays the tanks sound, starts board
 * action 2 and closes the dialog.
 */
using UnityEngine;
using UI;

public class OpeningTalk2 : MonoBehaviour
{
    void Awake ()
    {
        AudioManager.Instance.PlaySound("sfx_opening_dialog_2", false);
    }
    
    public void OnClickHandle() {
        AudioManager.Instance.PlaySound("sfx_opening_2_tanks");
        OpeningCinematicManager.Instance.board.PlayAction(2);
        Destroy(this.gameObject);
    }
}
