using UnityEngine;

public class IAPHUD : MonoBehaviour
{
    public static Transform iapTrans;
}
