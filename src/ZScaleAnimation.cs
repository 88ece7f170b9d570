/*
 * Returns a uniform scale of -z / 500 * cameraRalationRatio, clamped between ScaleMin and
 * ScalseMax.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ZScaleAnimation : MonoBehaviour
{
    public float cameraRalationRatio;
    public float ScaleMin;
    public float ScalseMax;
    public Vector3 GetScale()
    {
        return Mathf.Clamp((-transform.position.z) / 500 * cameraRalationRatio, ScaleMin, ScalseMax) * Vector3.one;
    }

}
