// Stand-in for NGUI's UIViewport: holds the cameras and corners that would size a camera's view rect.
using UnityEngine;

public class UIViewport : MonoBehaviour
{
    public Camera sourceCamera;
    public Transform topLeft;
    public Transform bottomRight;
    public float fullSize = 1f;
}
