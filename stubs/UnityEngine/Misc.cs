// Stand-in for the engine's cameras, colliders, layer masks and on-screen keyboard: they hold what is
// set on them.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
    }

    public class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }

        public Vector3 size { get; set; }
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask)
        {
            return mask.value;
        }

        public static implicit operator LayerMask(int value)
        {
            return new LayerMask { value = value };
        }
    }

    public static class TouchScreenKeyboard
    {
        public static bool visible { get; set; }

        public static Rect area { get; set; }
    }
}
