/*
 * A visual effect that Play parents and shows and Stop hides, with IsPlaying following the latest
 * call.
 */
using UnityEngine;

public class VfxBase : MonoBehaviour, IVfx
{
    public long Guid { get; set; }

    public bool IsAlive
    {
        // Unity's null check turns false once destroyed.
        get { return this != null; }
    }

    public bool IsPlaying { get; private set; }

    public virtual void Play(Transform parent)
    {
        transform.SetParent(parent, false);
        gameObject.SetActive(true);
        IsPlaying = true;
    }

    public virtual void Stop()
    {
        IsPlaying = false;
        gameObject.SetActive(false);
    }
}
