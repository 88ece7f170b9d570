using UnityEngine;

/// <summary>
/// The lord's portrait on the HUD, which plays its animation when experience arrives.
/// </summary>
[RequireComponent(typeof(Animator))]
public class HeroMiniDlg : MonoBehaviour
{
    public UITexture heroPortrait;
    public GameObject expEffect;

    public void PlayAnimation()
    {
        GetComponent<Animator>().Play("exp");
    }
}
