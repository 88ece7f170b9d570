// Stand-in for the Spine runtime's Unity component that plays a skeleton animation.
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonAnimation : MonoBehaviour
    {
    }
}
