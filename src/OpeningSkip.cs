/*
 * Skip button handler. It stores the played flag under the same key as
 * OpeningCinematicManager.ockey, removes a cloned logo screen from the 2D UI camera if one is
 * present, ends the cinematic and destroys itself.
 */
using UnityEngine;

public class OpeningSkip : MonoBehaviour
{
    public void OnClick()
    {
        PlayerPrefsEx.SetInt("openingcinematic", 1);
        int children = UI.UIManager.inst.ui2DCamera.transform.childCount;
        if (children > 0)
        {
            // Unity names instantiated copies with the "(Clone)" suffix.
            var target= UI.UIManager.inst.ui2DCamera.transform.Find("LogoScreen(Clone)");
            if(target)
            {
                GameObject.Destroy(target.gameObject);
            }
        }
        OpeningCinematicManager.Instance.Terminate();
        Destroy(gameObject);
    }

}
