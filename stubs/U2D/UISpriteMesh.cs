// Stand-in for the 2D sprite mesh plugin's UISpriteMesh widget: holds its width.
using UnityEngine;

public class UISpriteMesh : MonoBehaviour
{
    public int width;
}
