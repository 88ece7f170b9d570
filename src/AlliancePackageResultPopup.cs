/*
 * Shows each reward item and quantity from a claim as an icon. The confirm button closes the popup
 * and opens the store dialog for the alliance-package store package, or shows a toast if there is
 * none.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UI;

//===== AlliancePackageResultPopup =====
public class AlliancePackageResultPopup : Popup
{
    public ItemIconRenderer PrefabItem;
    public UIScrollView ScrollView;
    public UIGrid Grid;
    public UIButton ButtonConfirm;
    Dictionary<long, long> _rewards;

    public override void OnShow(UIControler.UIParameter orgParam = null)
    {
        base.OnShow(orgParam);
        
        Parameter parameter = orgParam as Parameter;
        _rewards = parameter.Rewards;

        // One icon is instantiated under Grid for each reward entry, with its local transform
        // reset and its quantity cast to int.
        foreach (var itemID in _rewards.Keys)
        {
            ItemIconRenderer child = UnityEngine.Object.Instantiate(PrefabItem.gameObject).GetComponent<ItemIconRenderer>();
            child.transform.SetParent(Grid.transform);
            child.transform.localPosition = Vector3.zero;
            child.transform.localScale = Vector3.one;
            child.gameObject.SetActive(true);

            long itemQuantity = _rewards[itemID];
            child.SetData(itemID, string.Empty, true, (int)itemQuantity);
        }
        Grid.Reposition();
        PrefabItem.gameObject.SetActive(false);

        // The scroll view is reset only when there are more rewards than Grid.maxPerLine.
        if (_rewards.Count > Grid.maxPerLine)
        {
            ScrollView.ResetPosition();
        }

        UIEventListener.Get(ButtonConfirm.gameObject).onClick = OnClaimClick;
    }
    public override void OnHide(UIControler.UIParameter orgParam = null)
    {
        base.OnHide(orgParam);

        UIEventListener.Get(ButtonConfirm.gameObject).onClick = null;
    }

    //Event Hadler

    public void OnCloseBtnClicked()
    {
        UIManager.inst.ClosePopup(ID, null);
    }
    void OnClaimClick(GameObject go)
    {
        // The popup closes before the store lookup, so it is gone even when only the toast
        // follows.
        UIManager.inst.ClosePopup(ID, null);

        var package = IAPStorePackagePayload.Instance.GetStorePackageWithAlliancePackage();
        if (package == null)
        {
            UIManager.inst.toast.Show(Utils.XLAT("toast_building_totem_no_pack"), null);
            return;
        }

        UIManager.inst.OpenDlg("IAP/IAPRecommendedPackageDialog", new IAPRecommendedPackageDialog.Parameter()
        {
            package = package,
            fixPackage = true,
        }, true, true, true);
    }

    //Struct
    public class Parameter : Popup.PopupParameter
    {
        public Dictionary<long, long> Rewards;
    }
}
