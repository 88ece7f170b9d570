/*
 * Lists the packages passed in by the main dialog, ticks each row every second and, on confirm,
 * claims all of them in one request. When the claim succeeds with a rewards map, it queues the
 * reward items for the collection animation, closes the top popup, opens the result popup with the
 * rewards and plays the glory animation for the summed honor.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UI;

//===== AlliancePackageOneKeyPopup =====
public class AlliancePackageOneKeyPopup : Popup
{
    public AlliancePackageComponent PrefabItem;
    public UIGrid Grid;
    public UIButton ButtonConfirm;

    List<AlliancePackageData> _packageDataList;

    /// <summary>
    /// Holds the rows made in OnShow so that OnSecond can tick them.
    /// </summary>
    List<AlliancePackageComponent> componentlist = new List<AlliancePackageComponent>();

    //Override
    public override void OnShow(UIControler.UIParameter orgParam = null)
    {
        base.OnShow(orgParam);

        Parameter parameter = orgParam as Parameter;

        _packageDataList = parameter.PackageDataList;

        for (int i = 0; i < _packageDataList.Count; ++i)
        {
            // One row is instantiated per package. SetParent keeps world position by default, so
            // the local position and scale are reset for the grid to place the row.
            AlliancePackageComponent child = UnityEngine.Object.Instantiate(PrefabItem.gameObject).GetComponent<AlliancePackageComponent>();
            child.transform.SetParent(Grid.transform);
            child.transform.localPosition = Vector3.zero;
            child.transform.localScale = Vector3.one;
            child.gameObject.SetActive(true);

            AlliancePackageData data = _packageDataList[i];
            child.SetData(data);

            componentlist.Add(child);
        }
        Grid.Reposition();

        PrefabItem.gameObject.SetActive(false);

        Oscillator.Instance.secondEvent += OnSecond;

        // The confirm button starts the claim of every listed package.
        UIEventListener.Get(ButtonConfirm.gameObject).onClick = OnClaimClick;
    }
    public override void OnHide(UIControler.UIParameter orgParam = null)
    {
        base.OnHide(orgParam);

        componentlist.Clear();

        Oscillator.Instance.secondEvent -= OnSecond;
        UIEventListener.Get(ButtonConfirm.gameObject).onClick = null;
    }
    public void OnCloseBtnClicked()
    {
        UIManager.inst.ClosePopup(this.ID, null);
    }

    void OnSecond(int second)
    {
        // Ticks each row once a second, as the main dialog does.
        for (int i = 0; i < componentlist.Count; ++i)
        {
            AlliancePackageComponent component = componentlist[i];
            component.Tick();
        }
    }

    void OnClaimClick(GameObject go)
    {
        long[] packageIDList = new long[_packageDataList.Count];
        for (int i = 0; i < _packageDataList.Count; ++i)
        {
            AlliancePackageData data = _packageDataList[i];
            packageIDList[i] = data.PackageID;
        }

        // The glory animation shows the honor total of the claimed packages.
        long honor = 0;
        for (int i = 0; i < _packageDataList.Count; ++i)
        {
            AlliancePackageData data = _packageDataList[i];
            honor += data.PackageInfo.HonorPoint;
        }

        // The claim is sent with the manager's current Page, and the manager reloads that page
        // after success.
        AlliancePackageManager.Instance.RequestClaim(packageIDList, AlliancePackageManager.Instance.Page, (Dictionary<long, long> rewards) =>
        {
            // A null rewards map ends the callback: the popup stays open and neither animation
            // plays.
            if (rewards == null) return;

            RewardsCollectionAnimator.Instance.Clear();

            foreach (var itemId in rewards.Keys)
            {
                var itemNum = rewards[itemId];

                var itemInfo = ConfigManager.inst.DB_Items.GetItem(itemId);
                // Each reward is queued for the collection animation with its item image and its
                // quantity cast to int.
                var irid = RewardsCollectionAnimator.Instance.GetIRID(itemInfo.ImagePath, (int)itemNum);

                RewardsCollectionAnimator.Instance.items.Add(irid);
            }
            RewardsCollectionAnimator.Instance.CollectItems(false);

            UIManager.inst.CloseTopPopup(null);
            UIManager.inst.OpenPopup("AlliancePackage/AlliancePackageResultPopup", new AlliancePackageResultPopup.Parameter()
            {
                Rewards = rewards,
            });

            // The honor total, summed before the request was sent, is cast to int for the glory
            // animation.
            RewardsCollectionAnimator.Instance.CollectGlory((int)honor, true);
        });
    }

    //Struct
    public class Parameter : Popup.PopupParameter
    {
        /// <summary>
        /// Filled by the main dialog with a copy of its current page's packages.
        /// </summary>
        public List<AlliancePackageData> PackageDataList;
    }
}
