/*
 * One selectable goods cell for trade assistance. FeedData keeps the info and sets the icon from
 * its item id. Select and ShowMask toggle the selected and mask objects. A click raises
 * ItemSelectEvent with this cell.
 */
using System;
using UnityEngine;

public class GoodsItemRender : MonoBehaviour
{
    public ItemIconRenderer icon;
    public GameObject selected;
    public GameObject mask;

    public event Action<GoodsItemRender> ItemSelectEvent;

    public TradeAssistanceMainInfo MainInfo { get; private set; }

    public bool Select
    {
        set { selected.SetActive(value); }
    }

    public void FeedData(TradeAssistanceMainInfo mainInfo)
    {
        MainInfo = mainInfo;
        icon.SetData(mainInfo.itemId);
    }

    public void ShowMask(bool show)
    {
        mask.SetActive(show);
    }

    /// <summary>
    /// Called as the UI click message. With no listeners the click does nothing.
    /// </summary>
    private void OnClick()
    {
        if (ItemSelectEvent != null)
        {
            ItemSelectEvent(this);
        }
    }
}
