/*
 * Shows one numbered rally slot, labelling it from 1 while the index counts from 0. Slot index 2
 * shows the empty placeholder; every other index shows the joined-member view.
 */
using System;
using UnityEngine;

public class OpeningRallySlotItem : MonoBehaviour
{
    public UILabel index;
    public OpeningRallyEmptySlotItem emtpyItem;
    public OpeningRallyJoinedSlotItem joinItem;
    public Action  OnOpenCallBackDelegate;
    public void SetData(int index)
    {
        this.index.text = (index + 1).ToString();
        if (index != 2)
        {
            NGUITools.SetActive(emtpyItem.gameObject, false);
            NGUITools.SetActive(joinItem.gameObject, true);
            joinItem.SetData(index);
            // Copies the delegate's current value, so a later change to OnOpenCallBackDelegate
            // here does not reach joinItem.
            joinItem.OnOpenCallBackDelegate = OnOpenCallBackDelegate;
        } else {
            NGUITools.SetActive(emtpyItem.gameObject, true);
            NGUITools.SetActive(joinItem.gameObject, false);
        }
    }

    public void Clear()
    {
        NGUITools.SetActive(emtpyItem.gameObject, false);
        NGUITools.SetActive(joinItem.gameObject, false);
        joinItem.Clear();
    }
}
