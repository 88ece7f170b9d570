// Stand-in for the 2D sprite mesh plugin's U2DSpriteMesh: holds its material.
using UnityEngine;

public class U2DSpriteMesh : MonoBehaviour
{
    public Material material = new Material((Shader)null);
}
