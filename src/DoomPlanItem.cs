/*
 * Animates one fragment of the doom plan board. UpdateUI hides the stamp, makes the texture
 * transparent, starts two TweenData timers and marks the index as played in DoomPlanPayload.
 * Update then fades the texture in over 1 s and, after a 0.5 s delay, shows the stamp shrinking
 * over 1 s. StartMove tweens the object to its local origin and, on completion, hides it and runs
 * OnFinishAction once.
 */
using UnityEngine;
using System;

public class DoomPlanItem : MonoBehaviour
{
    private class TweenData
    {
        public float endTime = 0f;
        public float delayTime = 0f;
        public float toValue = 0f;
        public float time = 2f;
        public float fromValue = 1f;

        /// <summary>
        /// Sets endTime to now plus delay plus time and swaps the two values. The swap is needed
        /// because CurrentValue lerps by remaining time, and remaining time runs from 1 down to 0.
        /// </summary>
        public void Restart()
        {
            endTime = Time.time + delayTime + time;
            float tmpValue = fromValue;
            fromValue = toValue;
            toValue = tmpValue;
        }

        public bool IsFinish()
        {
            float residueTime = endTime - Time.time;
            if (residueTime > 0)
            {
                // 不是所有的对象都需要Delay, 不需要的设置delay为0
                if (residueTime < delayTime)
                {
                    return false;
                }
                residueTime -= delayTime;
                return residueTime >= time;
            }
            else
            {
                return true;
            }
        }

        public bool IsStart()
        {
            float residueTime = endTime - Time.time;
            // True once the delay has passed, that is, when no more than time remains; it stays
            // true after endTime.
            if (residueTime > time)
            {
                return false;
            }

            return true;
        }

        public float CurrentValue
        {
            get {
                float residueTime = endTime - Time.time;
                if (residueTime > 0)
                {
                    if (residueTime > time)
                    {
                        return toValue;
                    }

                    // Example for the fade after Restart (from 1, to 0, time 1): with 1 s left,
                    // Lerp(1,0,1) gives alpha 0; with 0.5 s left, it gives 0.5; near the end, it
                    // approaches 1.
                    return Mathf.Lerp(fromValue, toValue, residueTime / time);
                }
                else
                {
                    return fromValue;
                }
            }
        }
    }

    public GameObject dingObj;
    
    public float duration = 1f;

    public iTween.EaseType easeType = iTween.EaseType.linear;

    public Action OnFinishAction;

    public UITexture texture;

    public UITexture dingTexture;

    bool _isDestroy = false;

    private TweenData _tweenData;

    private TweenData _scaleData;

    public void UpdateUI(int index)
    {
        if (dingTexture != null)
        {
            var scale = dingTexture.transform.localScale;
            scale.x = scale.y = 3f;
            dingTexture.transform.localScale = scale;
            Utils.SetActive(dingTexture.gameObject, false);
        }
        if (texture != null)
        {
            texture.alpha = 0f;
        }
        CreateTweenData();
        DoomPlanPayload.Instance.SetAnimationFlag(index);
    }

    public void StartMove()
    {
        Utils.SetActive(dingObj, false);
        // iTween reports completion by calling OnFinishHandler on this object by name.
        iTween.MoveTo(gameObject, iTween.Hash("easeType", easeType, "loopType", "loop", "time", duration, "y", 0f, 
            "x", 0f,
            "oncomplete", "OnFinishHandler", "islocal", true));
    }

    public void Dispose()
    {
        OnFinishAction = null;
    }

    void OnDestroy()
    {
        _isDestroy = true;
    }

    void OnFinishHandler()
    {
        if (_isDestroy)
        {
            return;
        }
        Utils.SetActive(gameObject, false);
        if (OnFinishAction != null)
        {
            OnFinishAction();
            // Cleared after the call, so each assigned action runs once.
            OnFinishAction = null;
        }
    }

    void Update()
    {
        if (_isDestroy)
        {
            return;
        }
        if (texture != null && _tweenData != null && !_tweenData.IsFinish())
        {
            texture.alpha = _tweenData.CurrentValue;
        }
        if (dingTexture != null && _scaleData != null && _scaleData.IsStart())
        {
            // Inside this branch IsStart is true, so this only ever shows the stamp.
            Utils.SetActive(dingTexture.gameObject, _scaleData.IsStart());
            var newScale = Vector3.one;
            newScale.x = newScale.y = _scaleData.CurrentValue;
            dingTexture.transform.localScale = newScale;
        }
    }

    void CreateTweenData()
    {
        _tweenData = new TweenData();
        _tweenData.fromValue = 0f;
        _tweenData.toValue = 1f;
        _tweenData.time = 1f;
        _tweenData.Restart();

        _scaleData = new TweenData();
        // After Restart, the stamp goes from scale 4 down to 1, starting 0.5 s after the fade. The
        // scale of 3 set in UpdateUI applies only while the stamp is hidden.
        _scaleData.fromValue = 4f;
        _scaleData.toValue = 1f;
        _scaleData.time = 1f;
        _scaleData.delayTime = 0.5f;
        _scaleData.Restart();
    }
}
