/*
 * StartFire snaps this object to source, attaches the fire VFX to it and hands the movement to
 * iTween, which calls OnAnimationComplete by name when done. OnDestroy sets _isDestroy so a late
 * completion does nothing. OnFinishHandler is cleared after its call, so each assigned handler
 * fires once. Update has a second, frame-driven path that moves and finishes the effect only while
 * _isRunning is set.
 */
using UnityEngine;
using UI;
using System;

/// <summary>
/// Moves a dragon-fire effect from source to target over movetime seconds, then removes the effect
/// and calls OnFinishHandler.
/// </summary>
public class OpeningDragonBoom : MonoBehaviour
{
    public Transform source;
    public Transform target;
    public float delay;
    public Action OnFinishHandler;
    /// <summary>
    /// Travel time in seconds for both iTween and the Update lerp. Update divides by it, so it must
    /// not be zero.
    /// </summary>
    public float movetime = 0.01f;
    private float beginMoveTime;
    private bool _isRunning;

    private Vector3 startPosition;
    private Vector3 endPosition;

    private long _vfxId;

    private bool _isDestroy;
    
    public void StartFire()
    {
        startPosition = source.position;
        endPosition = target.position;
        this.gameObject.transform.position = source.position;
        _vfxId = VfxManager.Instance.CreateAndPlay("Prefab/VFX/SkillEffect/fx_daodan_dragon", transform);
        beginMoveTime = Time.time;
        // Only x and y are tweened, so z stays at source's z.
        iTween.MoveTo(gameObject, iTween.Hash("x", endPosition.x, "y", endPosition.y, "time", movetime, "oncomplete", "OnAnimationComplete"));
    }

    void OnAnimationComplete()
    {
        if (_isDestroy)
            return;
        VfxManager.Instance.Delete(_vfxId);
        if (OnFinishHandler != null)
        {
            OnFinishHandler.Invoke();
            OnFinishHandler = null;
        }
   }

    private void OnDestroy()
    {
        _isDestroy = true;
    }
    void Update()
    {
        if (_isDestroy)
            return;
        if (_isRunning)
        {
            // On the last frame factor can pass 1; for example, 0.015 s elapsed with movetime 0.01
            // gives 1.5. Vector3.Lerp clamps that, and the snap below pins the final position.
            var factor = (Time.time - beginMoveTime) / movetime;
            transform.position = Vector3.Lerp(startPosition, endPosition, factor);
            if (Time.time - beginMoveTime >= movetime)
            {
                VfxManager.Instance.Delete(_vfxId);
                transform.position = endPosition;
                _isRunning = false;
                if (OnFinishHandler != null)
                {
                    OnFinishHandler.Invoke();
                    OnFinishHandler = null;
                }
            }
        }
    }
}
