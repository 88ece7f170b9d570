// Stands in for UnityEngine.Plane: a plane from a normal and a point.
namespace UnityEngine
{
    public struct Plane
    {
        public Vector3 normal;

        public float distance;

        public Plane(Vector3 inNormal, Vector3 inPoint)
        {
            normal = inNormal.normalized;
            distance = -Vector3.Dot(normal, inPoint);
        }
    }
}
