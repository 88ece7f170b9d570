using UnityEngine;

/// <summary>
/// The lord's portrait on the HUD.
/// </summary>
public class HeroMiniDlg : MonoBehaviour
{
    public UITexture heroPortrait;
}
