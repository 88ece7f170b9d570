/*
 * Component that stores the plane given to SetXYPlane in XYPlane.
 */
using UnityEngine;

public class TileCamera : MonoBehaviour
{
    public Plane XYPlane;

    public void SetXYPlane(Plane plane)
    {
        XYPlane = plane;
    }
}
