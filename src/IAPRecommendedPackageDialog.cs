/*
 * Shows one store package and starts its purchase. OnShow takes the package from the parameter,
 * draws the group's icon and name, lists the contained items and shows the price. OnBuyClick hands
 * the product id and a pass-through string to the payment manager. OnPaymentPurchaseError shows a
 * failure toast.
 */
using System.Collections;
using System.Text;
using UI;
using UnityEngine;

public class IAPRecommendedPackageDialog : Dialog
{
    public class Parameter : DialogParameter
    {
        public IAPStorePackage package;
        public bool closeAfterPurchase;
        public bool fixPackage;
    }

    public UITexture packageIcon;
    public UILabel packageName;
    public UILabel packageContent;
    public UILabel price;

    private IAPStorePackage _package;

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        Parameter param = orgParam as Parameter;
        // A missing or differently typed parameter keeps the package from an earlier show. With no
        // package at all, the dialog is left unfilled.
        if (param != null)
        {
            _package = param.package;
        }
        if (_package == null)
        {
            return;
        }
        BuilderFactory.Instance.HandyBuild(packageIcon, _package.group.IconPath, null, true, false, string.Empty);
        packageName.text = Utils.XLAT(_package.group.name);
        StringBuilder content = new StringBuilder();
        if (_package.items != null)
        {
            // The item ids, which are the hashtable keys, are sorted so the list order does not
            // depend on hashtable order.
            ArrayList itemIds = new ArrayList(_package.items.Keys);
            itemIds.Sort();
            foreach (object itemId in itemIds)
            {
                // Keys are parsed through their string form, so string and number keys both work.
                // An id not found in the item config is skipped.
                ItemStaticInfo info = ConfigManager.inst.DB_Items.GetItem(long.Parse(itemId.ToString()));
                if (info != null)
                {
                    content.AppendLine(info.LocName + " x" + _package.items[itemId]);
                }
            }
        }
        // TrimEnd removes the line break that AppendLine adds after the last item.
        packageContent.text = content.ToString().TrimEnd();
        // The configured price wins. Otherwise the payment manager's default price table is tried,
        // and a product id missing from both shows 0.
        IAPPriceInfo priceInfo = ConfigManager.inst.DB_IAPPrice.Get(_package.productId);
        double cny = 0;
        if (priceInfo != null)
        {
            cny = priceInfo.cny;
        }
        else
        {
            // A null product id is looked up as the empty string, because a dictionary rejects a
            // null key.
            PaymentManager.Instance.GetDefaultPrices().TryGetValue(_package.productId ?? string.Empty, out cny);
        }
        price.text = string.Format("CNY {0}", cny);
    }

    public void OnBuyClick()
    {
        if (_package == null)
        {
            return;
        }
        string serverId = PlayerData.inst.userData.world_id.ToString();
        // The pass-through string is uid|package id|server id|server id. For example, uid 42,
        // package 7 and world 3 give 42|7|3|3.
        string throughCargo = PlayerData.inst.uid + "|" + _package.id + "|" + serverId + "|" + serverId;
        PaymentManager.Instance.Buy(_package.productId, throughCargo, gameObject.name);
    }

    private void OnPaymentPurchaseError(string json)
    {
        UIManager.inst.toast.Show(Utils.XLAT("toast_iap_purchase_failed"));
    }
}
