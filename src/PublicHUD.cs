using UnityEngine;

public class PublicHUD : MonoBehaviour
{
    public HeroMiniDlg heroMiniDlg;
    public UILabel mGoldValue;
}
