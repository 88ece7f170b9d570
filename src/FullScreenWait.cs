/*
 * Wait overlay that can swap its normal indicator for a retry sprite. On disable it restores the
 * normal indicator unless OnDestroy has set _destroy, so the next showing starts in the normal
 * state.
 */
using UI;
using UnityEngine;

public class FullScreenWait : SystemBlocker
{
    public GameObject normalWait;
    public UISprite retryWait;
    private bool _destroy;

    public void ShowRetry()
    {
        NGUITools.SetActive(normalWait, false);
        if (retryWait) 
        {
            NGUITools.SetActive(retryWait.gameObject, true);
        }
    }

    void OnDisable()
    {
        if (_destroy)
            return;
        if(retryWait != null)
        {
            NGUITools.SetActive(normalWait, true);
            NGUITools.SetActive(retryWait.gameObject, false);
        }
    }

    void OnDestroy()
    {
        _destroy = true;
    }
}
