using UnityEngine;

/// <summary>
/// The root of an effect prefab.
/// </summary>
public class Vfx : MonoBehaviour, IVfx
{
}
