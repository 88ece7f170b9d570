/*
 * Dialog step with an impact effect. Start plays the hit VFX under effectGo, and half a second
 * later reveals the button with its voice line. A click plays the airship-fire sound, removes the
 * effect, stops the reveal coroutine, starts the dragon fire on the board and closes the dialog.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UI;

public class OpeningTalk5 : MonoBehaviour
{
    public GameObject effectGo;
    public GameObject button;
    int startTime;
    /// <summary>
    /// -1 means no effect has been created yet, so StopBoom skips the Delete.
    /// </summary>
    private long vfxid = -1;
    void Start()
    {
        StartCoroutine(Boom());
    }

    void StopBoom()
    {
        if (vfxid != -1)
            VfxManager.Instance.Delete(vfxid);
        // Also cancels a reveal that is still waiting, so an early click cannot show the button or
        // play the line afterwards.
        StopAllCoroutines();
    }
    IEnumerator Boom()
    {
        vfxid = VfxManager.Instance.CreateAndPlay("Prefab/VFX/SkillEffect/fx_catapult_hit_6", effectGo.transform);
        yield return new WaitForSeconds(.5f);
        button.gameObject.SetActive(true);
        AudioManager.Instance.PlaySound("sfx_opening_dialog_4", false);
    }
    public void OnClickHandle() {
        AudioManager.Instance.PlaySound("sfx_opening_4_airship_fire");
        StopBoom();
        OpeningCinematicManager.Instance.board.StartDragonFire();
        Destroy(this.gameObject);
    }
}
