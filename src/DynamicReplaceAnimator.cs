/*
 * Swaps an item's content with an animation: a duplicate of the item flies out, while the
 * original, moved left by its own widget width, takes the new args through Init and flies in.
 */
using UnityEngine;


public class DynamicReplaceAnimator
{
    public virtual void PlayReplaceAnimation(DynamicReplaceItem original, object args)
    {
        GameObject copy = Utils.DuplicateGOB(original.gameObject);
        var bounds = NGUIMath.CalculateRelativeWidgetBounds(original.transform);
        var pos = original.transform.localPosition;
        pos.x -= bounds.size.x;
        original.transform.localPosition = pos;

        DynamicReplaceItem copyItem = copy.GetComponent<DynamicReplaceItem>();

        copyItem.FlyOut(); 

        original.Init(args);
        original.FlyIn(()=>
        {
        });       
    }

    static System.Action dul;
}
