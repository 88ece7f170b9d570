using UnityEngine;

/// <summary>
/// The store button on the HUD; bought packages fly to it when it is there.
/// </summary>
public class IAPHUD : MonoBehaviour
{
    public static Transform iapTrans;
}
