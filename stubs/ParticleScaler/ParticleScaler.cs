// Stand-in for the Particle Scaler plugin's component: it holds the scale it is given.
using UnityEngine;

public class ParticleScaler : MonoBehaviour
{
    public float particleScale = 1f;
}
