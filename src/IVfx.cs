/*
 * A visual effect with an id and liveness flags that is played under a parent and can be stopped.
 */
using UnityEngine;

public interface IVfx
{
    long Guid { get; }
    bool IsAlive { get; }
    bool IsPlaying { get; }
    GameObject gameObject { get; }
    void Play(Transform parent);
    void Stop();
}
