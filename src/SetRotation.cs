/*
 * Each LateUpdate overwrites the chosen world Euler angles with fixed values and keeps the rest,
 * pinning those axes after rotation set in Update.
 */
using UnityEngine;

public class SetRotation : MonoBehaviour
{
    public bool SetX;
    public float X;
    public bool SetY;
    public float Y;
    public bool SetZ;
    public float Z;

    // Update is called once per frame
    void LateUpdate()
    {
        Vector3 v = transform.eulerAngles;
        if (SetX)
            v.x = X;
        if (SetY)
            v.y = Y;
        if (SetZ)
            v.z = Z;
        transform.eulerAngles = v;
    }
}
