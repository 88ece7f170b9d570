using UnityEngine;

/// <summary>
/// The minimap's camera: the position that centres it on a map point.
/// </summary>
public class MiniMapCamera : MonoBehaviour
{
    public Vector3 GetAjustedPos(int x, int y)
    {
        return new Vector3(x, y, transform.position.z);
    }
}
