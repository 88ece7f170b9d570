/*
 * First dialog step. It plays its voice line on creation; a click stops the line, loads the second
 * dialog prefab under the 2D UI camera, then destroys itself.
 */
using UnityEngine;
using UI;

public class OpeningTalk1 : MonoBehaviour
{
    private const string talk2path = "Prefab/OpeningCinematic/OpeningTalk2";

    void Awake ()
    {
        AudioManager.Instance.PlaySound("sfx_opening_dialog_1", false);
    }
    public void OnClickHandle() {
        AudioManager.Instance.StopSound("sfx_opening_dialog_1");
        AssetManager.Instance.LoadAsync(talk2path, (obj, ret) =>
        {
            Utils.DuplicateGOB(obj as UnityEngine.GameObject, UI.UIManager.inst.ui2DCamera.transform);
            AssetManager.Instance.UnLoadAsset(talk2path);
            // Destroyed only after the next dialog has loaded, so the screen is never left without
            // a dialog.
            Destroy(this.gameObject);
        });
    }
}
