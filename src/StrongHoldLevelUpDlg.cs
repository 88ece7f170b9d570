/*
 * Stronghold level-up dialog. OnOpen assigns the player's stronghold level to curStrongLevel, and
 * that setter does most of the work: it loads the building rows, fills the power and expedition
 * gain labels, swaps in the city model prefab and chooses between the top info block and the
 * centred description. OnShow then fills the unlock-function row and the IAP package row for that
 * level and lays out the grid again. Both buttons close the dialog and clear shouldShowIap.
 * OnClose reads that flag to decide whether to hand the level's package to the recommended-package
 * animation.
 */
using System.Collections.Generic;
using UnityEngine;
using UI;

public class StrongHoldLevelUpDlg : Dialog
{
    public GameObject strongHoldImage;

    public UILabel strongHoldLevelBG;
    public UILabel strongHoldLevel;
    public UILabel powerValue;
    public UILabel expeditionValue;
    public UILabel powerValueWhenEmpty;
    public UILabel expeditionValueWhenEmpty;
    public UIGrid container;
    public GameObject functionObj;
    public GameObject iapPackageObj;
    public GameObject borderLineObj;
    public GameObject centerInfoObj;
    public GameObject topInfoObj;
    public UILabel centerDesc;

    public UISprite functionIcon;
    public UILabel functionName;

    public UITexture iapIcon;
    public UILabel iapName;
    
    protected BuildingInfo buildingInfo;
    protected string[] headerData;
    protected List<string[]> elementsData;

    protected int _curStrongLevel = -1;

    /// <summary>
    /// Any value other than -1 is applied once when the component is enabled, then reset.
    /// </summary>
    public int DebugLevel = -1;

    private bool shouldShowIap = true;

    protected int curStrongLevel
    {
        get { return _curStrongLevel; }

        set
        {
            // Level 1 is shown as level 2 so that GetPowerInc and GetExpeditionInc always have a
            // previous-level row at index level minus 2.
            if (value == 1)
            {
                value += 1;
            }
            _curStrongLevel = value;
            // Must run before the labels below, since the gain calculations read the rows it loads
            // for the new level.
            FreshElementData();
            strongHoldLevel.text = value.ToString();
            strongHoldLevelBG.text = value.ToString();

            Dictionary<string, string> parameters = new Dictionary<string, string>();

            parameters.Add("0", GetPowerInc().ToString());
            powerValue.text = global::I2.Loc.ScriptLocalization.GetWithPara("stronghold_power", parameters, true);
            powerValueWhenEmpty.text = powerValue.text;
            parameters.Clear();
            parameters.Add("0", GetExpeditionInc().ToString());
            expeditionValue.text = global::I2.Loc.ScriptLocalization.GetWithPara("stronghold_troops_expedition_num", parameters, true);
            expeditionValueWhenEmpty.text = expeditionValue.text;

            //icon logic
            if (strongHoldImage.transform.childCount > 0)
            {
                // Only the first existing child model is removed before the new one is added.
                Destroy(strongHoldImage.transform.GetChild(0).gameObject);
            }
            string prefab_path = string.Empty;
            // The prefab index is the level minus 1, clamped to the name list, so a level beyond
            // the list reuses the last prefab; for level 5 the fifth name is used.
            var portrait = System.Math.Min(System.Math.Max(0, _curStrongLevel - 1), MapUtils.CityPrefabNames.Length - 1);
            prefab_path = "Prefab/Tiles/" + MapUtils.CityPrefabNames[portrait];
            GameObject prefab_build = AssetManager.Instance.HandyLoad(prefab_path, null) as GameObject;
            if (prefab_build)
            {
                var go = Utils.DuplicateGOB(prefab_build, strongHoldImage.transform, true);
                var vfxToDestroy = go.GetComponent<CityDecorationVFX>();
                var initialScale = strongHoldImage.transform.localScale;
                strongHoldImage.transform.localScale = initialScale;
            }

            // The top block appears when the level unlocks a function or an IAP package group;
            // otherwise the centred description replaces it.
            topInfoObj.SetActive(ConfigManager.inst.DB_Function.HasFunctionForStrongHoldLevel(_curStrongLevel) || ConfigManager.inst.DB_IAPPackageGroup.HasPackageGroupForStrongholdLevel(curStrongLevel));
            centerInfoObj.SetActive(!topInfoObj.activeSelf);
        }
    }

    public override void OnOpen(UIControler.UIParameter orgParam)
    {
        base.OnOpen(orgParam);

        curStrongLevel = (int)PlayerData.inst.CityData.mStronghold.mLevel;

        centerDesc.text = global::I2.Loc.ScriptLocalization.Get("stronghold_upgrade_description", true);
    }

    void OnEnable()
    {
        // When DebugLevel is set, this does the work of OnOpen and OnShow for that level, and
        // resetting it to -1 keeps a later enable from repeating it.
        if (DebugLevel != -1)
        {
            curStrongLevel = DebugLevel;
            ShowFunctionBtn();
            ShowIapPackageGroup();

            container.Reposition();

            DebugLevel = -1;
        }
    }

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        ShowFunctionBtn();
        ShowIapPackageGroup();

        // Reposition runs after both rows are toggled so the grid is laid out for the rows just
        // shown or hidden.
        container.Reposition();
    }

    private void ShowFunctionBtn()
    {
        var functionCell = ConfigManager.inst.DB_Function.GetFunctionForStrongHoldLevel(curStrongLevel);
        functionObj.SetActive(null != functionCell);

        if (functionCell != null)
        {
            BuilderFactory.Instance.HandyBuild(functionIcon, functionCell.image, null, true, false, string.Empty);
            functionName.text = global::I2.Loc.ScriptLocalization.Get(functionCell.name, true);
        }
    }

    private void ShowIapPackageGroup()
    {
        var iapPackageGroupInfo = ConfigManager.inst.DB_IAPPackageGroup.GetPackageGroupForStrongholdLevel(curStrongLevel);
        var functionCell = ConfigManager.inst.DB_Function.GetFunctionForStrongHoldLevel(curStrongLevel);
        // The divider appears only when both the function row and the package row are visible.
        borderLineObj.SetActive(iapPackageGroupInfo != null && null != functionCell);
        iapPackageObj.SetActive(null != iapPackageGroupInfo);
        if (iapPackageGroupInfo != null)
        {
            IAPStorePackage package = IAPStorePackagePayload.Instance.GetPackageByGroupId(iapPackageGroupInfo.internalId);
            BuilderFactory.Instance.HandyBuild(iapIcon, iapPackageGroupInfo.IconPath, null, true, false, string.Empty);
            iapName.text = global::I2.Loc.ScriptLocalization.Get(iapPackageGroupInfo.name, true);
        }
    }

    public void OnFunctionBtnClick()
    {
        // Cleared before closing so OnClose does not also queue the recommended package animation.
        shouldShowIap = false;

        UIManager.inst.CloseDlg(null);

        var functionCell = ConfigManager.inst.DB_Function.GetFunctionForStrongHoldLevel(curStrongLevel);

        // The function's gotoId selects a quest link entry whose Param is dispatched; with no
        // entry, the dialog just closes.
        var linkerHud = ConfigManager.inst.DB_QuestLinkHud.GetQuestLinkHudInfo(functionCell.gotoId);
        if (linkerHud != null)
        {
            LinkerHub.Instance.Distribute(linkerHud.Param);
        }
    }

    public void OnIapPackageClick()
    {
        shouldShowIap = false;

        UIManager.inst.CloseDlg(null);

        var iapPackageGroupInfo = ConfigManager.inst.DB_IAPPackageGroup.GetPackageGroupForStrongholdLevel(curStrongLevel);
        IAPStorePackage package = IAPStorePackagePayload.Instance.GetPackageByGroupId(iapPackageGroupInfo.internalId);
        if (package != null)
        {
            IAPRecommendedPackageDialog.Parameter param = new IAPRecommendedPackageDialog.Parameter();
            param.package = package;
            UIManager.inst.OpenDlg("IAP/IAPRecommendedPackageDialog", param, true, true, true);
        }
    }

    private void FreshElementData()
    {
        buildingInfo = ConfigManager.inst.DB_Building.GetData("stronghold", _curStrongLevel);
        // elementsData is later read with row index level minus 1 as the current level, so row 0
        // belongs to level 1.
        BuildingInfoUtils.PrepareDataMap["stronghold"](out headerData, out elementsData, buildingInfo);
    }

    private long GetExpeditionInc()
    {
        // Column 1 holds the expedition figure. Its leading character is dropped and commas
        // removed before parsing, so a cell with one character before "1,200" parses as 1200;
        // against 1000 for the previous level the gain is 200.
        string currentProperty = elementsData[_curStrongLevel - 1][1].Substring(1).Replace(",", string.Empty);
        string oldProperty = elementsData[_curStrongLevel - 2][1].Substring(1).Replace(",", string.Empty);
        long currentVal = long.Parse(currentProperty);
        long oldVal = long.Parse(oldProperty);

        return currentVal - oldVal;
    }

    private long GetPowerInc()
    {
        // Column 3 holds power, and only commas are stripped, so "12,500" against a previous
        // "10,000" yields 2500.
        string currentProperty = elementsData[_curStrongLevel - 1][3].Replace(",", string.Empty);
        string oldProperty = elementsData[_curStrongLevel - 2][3].Replace(",", string.Empty);
        long currentVal = long.Parse(currentProperty);
        long oldVal = long.Parse(oldProperty);

        return currentVal - oldVal;
    }

    public override void OnHide(UIControler.UIParameter orgParam = null)
    {
        base.OnHide(orgParam);
    }

    public override void OnClose(UIControler.UIParameter orgParam)
    {
        base.OnClose(orgParam);
        var iapPackageGroupInfo = ConfigManager.inst.DB_IAPPackageGroup.GetPackageGroupForStrongholdLevel(curStrongLevel);
        // Only when neither button was clicked does closing hand the level's package to
        // RecommendedPackage and fly its icon through the rewards animator.
        if (iapPackageGroupInfo != null && shouldShowIap)
        {
            IAPStorePackage package = IAPStorePackagePayload.Instance.GetPackageByGroupId(iapPackageGroupInfo.internalId);
            if (package != null)
            {
                IAPStorePackagePayload.Instance.RecommendedPackage = package;
                RewardsCollectionAnimator.Instance.CollectIapPackage(iapPackageGroupInfo.IconPath, true);
            }
        }
    }
}
