/*
 * Effect that snaps to the from transform and tweens to the to transform over moveTime seconds,
 * then calls OnMoveCompleteHandler.
 */
using System;
using UnityEngine;

public class MoveVfx : VfxBase
{
    public Transform from;
    public Transform to;
    public float moveTime = 0.5f;
    public Action<MoveVfx> OnMoveCompleteHandler;

    public override void Play(Transform parent)
    {
        base.Play(parent);
        transform.position = from.position;
        iTween.MoveTo(gameObject, iTween.Hash("position", to.position, "time", moveTime, "oncomplete", "OnMoveComplete"));
    }

    /// <summary>
    /// iTween invokes this by its name through the oncomplete entry, so renaming it silently stops
    /// the callback.
    /// </summary>
    void OnMoveComplete()
    {
        if (OnMoveCompleteHandler != null)
        {
            OnMoveCompleteHandler(this);
        }
    }
}
