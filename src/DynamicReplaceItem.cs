/*
 * Base for items swapped by DynamicReplaceAnimator: subclasses load new content in Init and
 * override FlyOut and FlyIn, which here only log the widget bounds or do nothing.
 */
using UnityEngine;

public abstract class DynamicReplaceItem : MonoBehaviour
{
    public System.Action onFlyOutFinished;
    public System.Action onFlyInFinished;

    public abstract void Init(object args);

    public virtual void FlyOut(System.Action action = null)
    {
        var bounds = NGUIMath.CalculateRelativeWidgetBounds(this.transform);

        UnityEngine.Debug.LogWarning("sts is " + bounds.size.x + "====" + bounds.size.y);
    }

    public virtual void FlyIn(System.Action action = null)
    {
    }
}
