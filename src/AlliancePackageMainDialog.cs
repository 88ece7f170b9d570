/*
 * Lists alliance packages under two tabs, Claim and Send, one page at a time, with the data coming
 * from AlliancePackageManager. OnShow subscribes to the manager callbacks, the user and alliance
 * change events, the apply_alliance port and the per-second tick, and OnHide removes each of
 * these. A tab switch or page turn asks the manager for a page. When the manager's load callback
 * fires, RefreshPackageComponents rebuilds the pooled rows from PackageDataList. The header shows
 * the alliance's honor progress towards the next reward tier, and the tab badges show the
 * claimable and sendable counts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UI;
using DB;

//===== AlliancePackageMainDialog =====
public class AlliancePackageMainDialog : Dialog
{
    public enum State {
		Claim,
		Send,
	}
    
	public UILabel LabelPackage;
    public UITexture TexGloryPackage;
    public UISlider SliderProgress;
    public UILabel LabelSlider;
    public UILabel LabelProgress;
    public UIButton ButtonPackageInfo;

    public UIButtonBar TabButtonBar;
    public UILabel LabelNotifyClaim;
    public UILabel LabelNotifySend;

    public AlliancePackageComponent PrefabComponent;
    public UIScrollView ScrollView;
    public UIGrid Grid;

    public UIPager Pager;
    /// <summary>
    /// Passed as the last argument to Pager.Init on every refresh.
    /// </summary>
    public int MAX_PAGE_DOT_COUNT = 10;

    public UIButton ButtonOneKey;
    public UILabel LabelOneKey;

    public UILabel LabelEmpty;
    public UIButton ButtonBuy;

    /// <summary>
    /// Rows are taken from this pool under Grid, and componentlist tracks the rows currently in use
    /// so that a refresh or OnHide can release them.
    /// </summary>
    GameObjectPool poolComponent = new GameObjectPool();
    List<AlliancePackageComponent> componentlist = new List<AlliancePackageComponent>();

    /// <summary>
    /// Resolved in the field initializer; its handler is added in OnShow and removed in OnHide.
    /// </summary>
    HubPort allianceApply = MessageHub.inst.GetPortByAction("apply_alliance");

    /// <summary>
    /// Chooses which manager load call, one-key popup and empty-list text apply.
    /// </summary>
    State _state;
    bool isRequesting;

    //Override
    public override void OnShow(UIControler.UIParameter orgParam)
	{
		base.OnShow(orgParam);

        _state = State.Claim;
        
        poolComponent.Initialize(PrefabComponent.gameObject, Grid.gameObject);
        // The prefab is hidden so that only rows taken from the pool are visible.
        PrefabComponent.gameObject.SetActive(false);
        LabelEmpty.gameObject.SetActive(false);
        ButtonBuy.gameObject.SetActive(false);
        // The one-key button stays disabled until a load puts packages in the list.
        ButtonOneKey.isEnabled = false;

        AlliancePackageManager.Instance.OnNotifyUpdate += OnNotifyUpdate;
        AlliancePackageManager.Instance.OnRequestLoadCanClaim += OnRequestLoadCanClaim;
        AlliancePackageManager.Instance.OnRequestLoadCanSend += OnRequestLoadCanSend;

        allianceApply.AddEvent(OnAllianceApply);

        DBManager.inst.DB_User.onDataChanged += OnUserDataChanged;
        DBManager.inst.DB_Alliance.onDataChanged += OnAllianceDataChanged;

        // The first Claim load comes from the SetState call below, not from this selection.
        TabButtonBar.SelectedIndex = 0;
        TabButtonBar.OnSelectedHandler = HandleTabBarSelected;

        UIEventListener.Get(TexGloryPackage.gameObject).onClick = OnGloryPackageClick;
        UIEventListener.Get(ButtonPackageInfo.gameObject).onClick = OnGloryPackageInfoClick;
        UIEventListener.Get(ButtonOneKey.gameObject).onClick = OnOneKeyClick;
        UIEventListener.Get(ButtonBuy.gameObject).onClick = OnBuyClick;

        Oscillator.Instance.secondEvent += OnSecond;

        // Initial fill: SetState starts the Claim load, and then the honor header, the tab badges
        // and one row tick run at once instead of waiting for their first events.
        SetState(State.Claim);
        RefreshGloryPackage();
        OnNotifyUpdate();
        OnSecond(0);
    }
    /// <summary>
    /// Plays the glory collection animation when an apply_alliance message carries a positive
    /// honor_incr; the value is parsed from its string form and cast to int.
    /// </summary>
    void OnAllianceApply(object payload)
    {
        if (!GameEngine.IsReady()) return;

        Hashtable data = payload as Hashtable;
        if (data != null && data.ContainsKey("honor_incr") && data["honor_incr"] != null)
        {
            long value = 0;
            DatabaseTools.UpdateData(data["honor_incr"].ToString(), ref value);
            if (value > 0)
            {
                RewardsCollectionAnimator.Instance.Clear();
                RewardsCollectionAnimator.Instance.CollectGlory((int)value, true);
            }
        }
    }
    public override void OnHide(UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);

        // Rows go back to the pool before the pool is cleared, and every subscription made in
        // OnShow is undone, so a hidden dialog receives no more events.
        for (int i = 0; i < componentlist.Count; ++i)
        {
            AlliancePackageComponent component = componentlist[i];
            poolComponent.Release(component.gameObject);
        }
        componentlist.Clear();
        poolComponent.Clear();

        AlliancePackageManager.Instance.OnNotifyUpdate -= OnNotifyUpdate;
        AlliancePackageManager.Instance.OnRequestLoadCanClaim -= OnRequestLoadCanClaim;
        AlliancePackageManager.Instance.OnRequestLoadCanSend -= OnRequestLoadCanSend;

        DBManager.inst.DB_User.onDataChanged -= OnUserDataChanged;
        DBManager.inst.DB_Alliance.onDataChanged -= OnAllianceDataChanged;

        TabButtonBar.OnSelectedHandler = null;

        UIEventListener.Get(TexGloryPackage.gameObject).onClick = null;
        UIEventListener.Get(ButtonPackageInfo.gameObject).onClick = null;
        UIEventListener.Get(ButtonOneKey.gameObject).onClick = null;
        UIEventListener.Get(ButtonBuy.gameObject).onClick = null;

        allianceApply.RemoveEvent(OnAllianceApply);

        Oscillator.Instance.secondEvent -= OnSecond;
    }

    //Event Handler
    void OnNotifyUpdate()
    {
        long claimCount = AlliancePackageManager.Instance.CanClaimCount;
        // A badge shows only for a positive count, but its text is set either way.
        Utils.SetActive(LabelNotifyClaim.gameObject, claimCount > 0);
        LabelNotifyClaim.text = claimCount.ToString();

        long sendCount = AlliancePackageManager.Instance.CanSendCount;
        Utils.SetActive(LabelNotifySend.gameObject, sendCount > 0);
        LabelNotifySend.text = sendCount.ToString();
    }
    void OnRequestLoadCanClaim()
    {
        // The manager decodes the page before this callback runs, so the rebuild reads the new
        // PackageDataList.
        isRequesting = false;

        RefreshPackageComponents();
    }
    void OnRequestLoadCanSend()
    {
        isRequesting = false;

        RefreshPackageComponents();
    }
    void OnUserDataChanged(long uid)
    {
        // Only changes for the local player matter; an allianceId of 0 or below means the player
        // left, so a toast is shown and the dialog closes.
        if (uid == PlayerData.inst.uid)
        {
            if (PlayerData.inst.userData.allianceId <= 0)
            {
                UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_left"), null);
                UIManager.inst.CloseDlg(null);
            }
        }
    }
    void OnAllianceDataChanged(long allianceID)
    {
        // Any alliance change redraws the honor header, whatever ID is passed.
        RefreshGloryPackage();
    }
    void OnSecond(int second)
    {
        bool needRequestLoad = false;
        // Each second every row is ticked. A row that is inactive afterwards triggers one reload
        // of the current page, and while that load is pending the flag check in RequestLoadInBatch
        // keeps later seconds from sending more.
        for (int i = 0; i < componentlist.Count; ++i)
        {
            AlliancePackageComponent component = componentlist[i];
            component.Tick();

            if (!component.gameObject.activeSelf)
            {
                needRequestLoad = true;
            }
        }

        if (needRequestLoad)
        {
            RequestLoadInBatch();
        }
    }

    void OnGloryPackageClick(GameObject go)
    {
        // Previews the reward package of the tier the manager picks for the current honor.
        AlliancePackageHonorRewardInfo info = AlliancePackageManager.Instance.GetInfoByCurrentHonor();

        UIManager.inst.OpenPopup("AlliancePackage/AlliancePackageSinglePopup", new AlliancePackageSinglePopup.Parameter() {
            State = AlliancePackageSinglePopup.DisplayState.PreviewGlory,
            PackageInternalID = info.AlliancePackageID
        });
    }
    void OnGloryPackageInfoClick(GameObject go)
    {
        UIManager.inst.OpenPopup("AlliancePackage/AlliancePackageGloryInfoPopup", null);
    }

    void HandleTabBarSelected(int index)
    {
        // Index 0 is the Claim tab, and any other index selects Send.
        if (index == 0)
        {
            SetState(State.Claim);
        }
        else
        {
            SetState(State.Send);
        }
    }
    void OnOneKeyClick(GameObject go)
    {
        List<AlliancePackageData> ownList = AlliancePackageManager.Instance.PackageDataList;
        // Only the currently loaded page is covered, and an empty page does nothing.
        if (ownList.Count == 0) return;

        long[] packageIDList = new long[ownList.Count];
        for (int i = 0; i < ownList.Count; ++i)
        {
            AlliancePackageData info = ownList[i];
            packageIDList[i] = info.PackageID;
        }

        // The Claim popup gets a copy of the list, because the manager clears and refills its own
        // list on every load, which would otherwise change the popup's data. The Send popup gets
        // only the package IDs.
        if (_state == State.Claim)
        {
            UIManager.inst.OpenPopup("AlliancePackage/AlliancePackageOneKeyPopup", new AlliancePackageOneKeyPopup.Parameter()
            {
                PackageDataList = new List<AlliancePackageData>(ownList),
            });
        }
        else
        {
            UIManager.inst.OpenPopup("AlliancePackage/AlliancePackageConfirmPopup", new AlliancePackageConfirmPopup.Parameter()
            {
                PackageIDList = packageIDList,
            });
        }
    }
    void OnBuyClick(GameObject go)
    {
        // Opens the recommended-package store dialog for the store package tied to alliance
        // packages, or shows a toast if there is none.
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

    //Pager
    void OnPagerLeft()
    {
        // Moves the manager's page down, stopping at 1, shows it on the pager and reloads that
        // page.
        long page = AlliancePackageManager.Instance.PrevPage();
        Pager.SetPage((int)page);

        isRequesting = false;
        RequestLoadInBatch();
    }
    void OnPagerRight()
    {
        // Moves the manager's page up, stopping at TotalPage, shows it on the pager and reloads
        // that page.
        long page = AlliancePackageManager.Instance.NextPage();
        Pager.SetPage((int)page);

        isRequesting = false;
        RequestLoadInBatch();
    }

    void SetState(State state)
    {
        _state = state;

        // The request goes out before the label changes. A load still pending, for the other tab
        // or from before the dialog was hidden, does not hold back the load for this tab.
        isRequesting = false;
        RequestLoadInBatch();

        if (_state == State.Claim)
        {
            // The one-key label follows the tab: claim all on Claim, offer all on Send.
            LabelOneKey.text = Utils.XLAT("alliance_pack_uppercase_claim_all");
        }
        else
        {
            LabelOneKey.text = Utils.XLAT("alliance_packages_offer_all");
        }
    }

    void RefreshPackageComponents()
    {
        // The pager is rebuilt from the manager's Page and TotalPage on every refresh, and its
        // callbacks are assigned again.
        Pager.Init((int)AlliancePackageManager.Instance.Page, (int)AlliancePackageManager.Instance.TotalPage, MAX_PAGE_DOT_COUNT);
        Pager.CallbackLeft = OnPagerLeft;
        Pager.CallbackRight = OnPagerRight;

        // All current rows are released first, so the grid holds exactly one row per package on
        // the new page.
        for (int i = 0; i < componentlist.Count; ++i)
        {
            AlliancePackageComponent component = componentlist[i];
            poolComponent.Release(component.gameObject);
        }
        componentlist.Clear();

        List<AlliancePackageData> packageDataList = AlliancePackageManager.Instance.PackageDataList;
        if (packageDataList.Count > 0)
        {
            for (int i = 0; i < packageDataList.Count; ++i)
            {
                AlliancePackageData ownInfo = packageDataList[i];

                AlliancePackageComponent component = poolComponent.AddChild(Grid.gameObject).GetComponent<AlliancePackageComponent>();
                component.SetData(ownInfo);
                component.gameObject.SetActive(true);

                componentlist.Add(component);
            }
            // The grid and scroll view are repositioned only when rows were added.
            Grid.Reposition();
            ScrollView.ResetPosition();

            LabelEmpty.gameObject.SetActive(false);
            ButtonBuy.gameObject.SetActive(false);
            ButtonOneKey.isEnabled = true;
        }
        else
        {
            // With no packages, only the Send tab shows the buy button, and on both tabs the
            // one-key button stays disabled.
            LabelEmpty.gameObject.SetActive(true);
            if (_state == State.Claim)
            {
                LabelEmpty.text = Utils.XLAT("toast_no_packages_to_claim");
                ButtonBuy.gameObject.SetActive(false);
            }
            else
            {
                LabelEmpty.text = Utils.XLAT("toast_no_packages_to_offer");
                ButtonBuy.gameObject.SetActive(true);
            }
            ButtonOneKey.isEnabled = false;
        }
    }
    void RefreshGloryPackage()
    {
        // Outside an alliance nothing is redrawn, so the header keeps its previous look.
        if (PlayerData.inst.allianceId <= 0) return;

        long honor = PlayerData.inst.allianceData.honor;
        long maxHonor = AlliancePackageManager.Instance.GetMaxHonorByCurrentHonor();

        // Progress towards the next honor tier. For example, honor 150 against a next tier of 300
        // gives 0.5, which selects the second box image and shows "50%".
        float percent = 1f * honor / maxHonor;
        // The thresholds 0.3, 0.6 and 0.9 pick one of four box images; for example, 0.95 picks the
        // fourth and 0.2 the first.
        if (percent < 0.3f)
        {
            BuilderFactory.Instance.HandyBuild(TexGloryPackage, "Texture/AlliancePackage/icon_alliance_package_box1", null);
        }
        else if (percent < 0.6f)
        {
            BuilderFactory.Instance.HandyBuild(TexGloryPackage, "Texture/AlliancePackage/icon_alliance_package_box2", null);
        }
        else if (percent < 0.9f)
        {
            BuilderFactory.Instance.HandyBuild(TexGloryPackage, "Texture/AlliancePackage/icon_alliance_package_box3", null);
        }
        else
        {
            BuilderFactory.Instance.HandyBuild(TexGloryPackage, "Texture/AlliancePackage/icon_alliance_package_box4", null);
        }

        SliderProgress.value = percent;
        LabelSlider.text = Mathf.RoundToInt(percent * 100) + "%";
        // The honor and the tier threshold go into the localized text as arguments named 0 and 1.
        LabelProgress.text = Utils.XLAT("alliance_honor_num", "0", honor.ToString(), "1", maxHonor.ToString());
    }

    /// <summary>
    /// The isRequesting flag blocks overlapping loads and is cleared by the load-complete
    /// callbacks, which the manager raises for failed loads too; a tab switch or page turn clears
    /// it first.
    /// </summary>
    void RequestLoadInBatch()
    {
        if (isRequesting) return;
        isRequesting = true;

        // Loads the manager's current Page with the call that matches the current tab.
        if (_state == State.Claim)
        {
            AlliancePackageManager.Instance.RequestLoadCanClaim(AlliancePackageManager.Instance.Page);
        }
        else
        {
            AlliancePackageManager.Instance.RequestLoadCanSend(AlliancePackageManager.Instance.Page);
        }
    }
}
