using UnityEngine;


public class DynamicReplaceAnimator
{
    public virtual void PlayReplaceAnimation(DynamicReplaceItem ori, object args)
    {
        // The copy flies out while the original is reinitialised with the new data.
        GameObject go = Utils.DuplicateGOB(ori.gameObject);
        var bs = NGUIMath.CalculateRelativeWidgetBounds(ori.transform);
        var pos = ori.transform.localPosition;
        pos.x -= bs.size.x;
        // The original is shifted left by its own width before flying in.
        ori.transform.localPosition = pos;

        DynamicReplaceItem drs = go.GetComponent<DynamicReplaceItem>();

        drs.FlyOut(); 

        ori.Init(args);
        ori.FlyIn(()=>
        {
        });       
    }

    static System.Action dul;
}
