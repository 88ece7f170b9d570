/*
 * Popup that shows the possible contents of one alliance package and offers the action that fits
 * its display state: claim, send, or preview a glory package to buy. OnShow reads a Parameter
 * holding the state, a config id and a package id. It sets the title, the description and the
 * visible buttons, fills the grid with one icon per drop entry that has a positive chance, and
 * wires the button clicks; OnHide unwires them. Claim and send go through AlliancePackageManager
 * with its current page and close the popup in the callback. A claim then plays the reward
 * collection animation and opens the result popup. Preview closes this popup and opens the
 * recommended IAP package dialog, or shows a toast when no store package exists.
 */
using System.Collections.Generic;
using UI;

public class AlliancePackageSinglePopup : Popup
{
    public UILabel LabelTitle;
    public UILabel LabelDesc;

    public ItemIconRenderer PrefabItem;
    public UIScrollView ScrollView;
    public UIGrid Grid;

    public UIButton ButtonConfirm;
    public UIButton ButtonAnonymous;
    public UIButton ButtonSignatured;
    public UILabel LabelButton;

    /// <summary>
    /// Set in OnShow and checked by each click handler, so a button only acts in the state it was
    /// shown for.
    /// </summary>
    private DisplayState _displayState;
    private AlliancePackageInfo _packageInfo;
    private long _packageID;

    public enum DisplayState
    {
        Claim = 0,
        Send,
        PreviewGlory
    }

    public override void OnShow(UIControler.UIParameter orgParam = null)
    {
        base.OnShow(orgParam);

        // orgParam must be a Parameter. Any other type or null leaves parameter null, and the next
        // line then throws.
        Parameter parameter = orgParam as Parameter;
        _displayState = parameter.State;

        // PackageInternalID picks the config entry whose DropGroupID supplies the preview items.
        // PackageID is the id passed to the claim and send requests.
        _packageInfo = ConfigManager.inst.DB_AlliancePackage.GetInfo(parameter.PackageInternalID);

        _packageID = parameter.PackageID;

        if (_displayState == DisplayState.Claim)
        {
            LabelTitle.text = Utils.XLAT("alliance_packages_claim");
            LabelDesc.text = Utils.XLAT("alliance_packages_description_2");
            LabelButton.text = Utils.XLAT("id_uppercase_claim");

            ButtonConfirm.gameObject.SetActive(true);
            ButtonAnonymous.gameObject.SetActive(false);
            ButtonSignatured.gameObject.SetActive(false);
        }
        else if (_displayState == DisplayState.Send)
        {
            LabelTitle.text = Utils.XLAT("alliance_packages_offer_packages");
            LabelDesc.text = Utils.XLAT("alliance_packages_all_members_get");

            // Send shows two buttons whose handlers differ only in the anonymous flag passed to
            // RequestSend.
            ButtonConfirm.gameObject.SetActive(false);
            ButtonAnonymous.gameObject.SetActive(true);
            ButtonSignatured.gameObject.SetActive(true);
        }
        else if (_displayState == DisplayState.PreviewGlory)
        {
            LabelTitle.text = Utils.XLAT("iap_honor_packages");
            LabelDesc.text = Utils.XLAT("iap_honor_packages_description");
            LabelButton.text = Utils.XLAT("alliance_packages_buy_and_offer");

            ButtonConfirm.gameObject.SetActive(true);
            ButtonAnonymous.gameObject.SetActive(false);
            ButtonSignatured.gameObject.SetActive(false);
        }

        var dropList = ConfigManager.inst.DB_DropMain.GetDropMainDataListByDropGroupId(_packageInfo.DropGroupID);
        for (int i = 0; i < dropList.Count; ++i)
        {
            DropMainData dropInfo = dropList[i];
            // Entries whose Chance is zero or below get no icon.
            if (dropInfo.Chance <= 0)
            {
                continue;
            }
            // Each icon is a copy of the template PrefabItem, parented to the grid. Local position
            // and scale are reset after parenting so that copies start from a neutral transform
            // before Grid.Reposition lays them out.
            ItemIconRenderer itemRenderer = UnityEngine.GameObject.Instantiate(PrefabItem.gameObject).GetComponent<ItemIconRenderer>();
            itemRenderer.transform.SetParent(Grid.transform);
            itemRenderer.transform.localPosition = UnityEngine.Vector3.zero;
            itemRenderer.transform.localScale = UnityEngine.Vector3.one;
            itemRenderer.gameObject.SetActive(true);
            var itemId = dropList[i].ItemId;
            itemRenderer.SetData(itemId, string.Empty, false, 0);
        }
        Grid.Reposition();

        // The template is hidden once copying is done; each copy was activated on its own above.
        PrefabItem.gameObject.SetActive(false);

        // The scroll position is reset only when the drop list has more entries than one grid line
        // holds. The count includes the skipped zero-chance entries.
        if (dropList.Count > Grid.maxPerLine)
        {
            ScrollView.ResetPosition();
        }

        // Assigning onClick replaces any earlier handler, so reopening the popup does not stack
        // handlers.
        UIEventListener.Get(ButtonConfirm.gameObject).onClick = OnClaimClick;
        UIEventListener.Get(ButtonAnonymous.gameObject).onClick = OnAnonymousClick;
        UIEventListener.Get(ButtonSignatured.gameObject).onClick = OnSignaturedClick;
    }

    public override void OnHide(UIControler.UIParameter orgParam = null)
    {
        base.OnHide(orgParam);

        UIEventListener.Get(ButtonConfirm.gameObject).onClick = null;
        UIEventListener.Get(ButtonAnonymous.gameObject).onClick = null;
        UIEventListener.Get(ButtonSignatured.gameObject).onClick = null;
    }

    public void OnCloseBtnClicked()
    {
        UIManager.inst.ClosePopup(ID, null);
    }

    void OnClaimClick(UnityEngine.GameObject go)
    {
        if (_displayState == DisplayState.Claim)
        {
            long[] ids = new long[] { _packageID };
            // The callback closes the popup first. A null rewards dictionary ends there; otherwise
            // each item id and count is queued for the collect animation before the result popup
            // opens.
            AlliancePackageManager.Instance.RequestClaim(ids, AlliancePackageManager.Instance.Page, delegate (Dictionary<long, long> rewards) {
                UIManager.inst.ClosePopup(ID, null);

                if (rewards == null)
                {
                    return;
                }

                RewardsCollectionAnimator.Instance.Clear();
                foreach (long item_id in rewards.Keys)
                {
                    var item_count = rewards[item_id];
                    ItemStaticInfo itemInfo = ConfigManager.inst.DB_Items.GetItem(item_id);
                    // Counts are cast from long to int for the animator.
                    var item = RewardsCollectionAnimator.Instance.GetIRID(itemInfo.ImagePath, (int)item_count);
                    RewardsCollectionAnimator.Instance.items.Add(item);
                }
                RewardsCollectionAnimator.Instance.CollectItems(false);

                UIManager.inst.OpenPopup("AlliancePackage/AlliancePackageResultPopup", new AlliancePackageResultPopup.Parameter() { Rewards = rewards });
            });
        }
        else if (_displayState == DisplayState.PreviewGlory)
        {
            UIManager.inst.ClosePopup(ID, null);

            var alliancePackage = IAPStorePackagePayload.Instance.GetStorePackageWithAlliancePackage();
            if (alliancePackage == null)
            {
                UIManager.inst.toast.Show(Utils.XLAT("toast_building_totem_no_pack"), null, 3f, false);
                return;
            }

            UIManager.inst.OpenDlg("IAP/IAPRecommendedPackageDialog", new IAPRecommendedPackageDialog.Parameter()
            {
                package = alliancePackage,
                fixPackage = true
            }, true, true, true);
        }
    }

    void OnAnonymousClick(UnityEngine.GameObject go)
    {
        if (_displayState == DisplayState.Send)
        {
            long[] ids = new long[] { _packageID };
            // true requests an anonymous offer; the signed button passes false.
            AlliancePackageManager.Instance.RequestSend(ids, true, AlliancePackageManager.Instance.Page, delegate () {
                UIManager.inst.ClosePopup(ID, null);
                UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_offer_success"), null, 3f, false);
            });
        }
    }

    void OnSignaturedClick(UnityEngine.GameObject go)
    {
        if (_displayState == DisplayState.Send)
        {
            long[] ids = new long[] { _packageID };
            AlliancePackageManager.Instance.RequestSend(ids, false, AlliancePackageManager.Instance.Page, delegate () {
                UIManager.inst.ClosePopup(ID, null);
                UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_offer_success"), null, 3f, false);
            });
        }
    }

    public class Parameter : Popup.PopupParameter
    {
        public DisplayState State;
        public long PackageInternalID;
        public long PackageID;
    }
}
