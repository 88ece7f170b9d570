/*
 * Fourth dialog object, which plays dialog sound 5. A click plays the zombies sound, orders the
 * board to retreat and closes the dialog.
 */
using UnityEngine;
using UI;

public class OpeningTalk4 : MonoBehaviour
{
    void Awake ()
    {
        AudioManager.Instance.PlaySound("sfx_opening_dialog_5", false);
    }
    public void OnClickHandle() {
        AudioManager.Instance.PlaySound("sfx_opening_5_zombies");
        OpeningCinematicManager.Instance.board.Retreat();
        Destroy(this.gameObject);
    }
}
