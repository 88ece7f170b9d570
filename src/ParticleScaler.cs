using UnityEngine;

/// <summary>
/// The scale its particle system plays at.
/// </summary>
public class ParticleScaler : MonoBehaviour
{
    public float particleScale = 1f;
}
