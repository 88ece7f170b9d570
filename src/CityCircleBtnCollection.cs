/*
 * Built once on first access. The constructor fills CircleBtnPair with twenty buttons, each keyed
 * by a short name. Every button gets the Gui_2 atlas, an icon, a title id, close-after-click, and
 * its key as button id. Most actions forward to a public HUD handler, some open equipment or
 * dragon knight dialogs by path, and the dragon ones call CitadelSystem. The lambdas look up their
 * targets only when clicked, so building the table does not need the UI to exist.
 */
using System.Collections.Generic;
using UI;

/// <summary>
/// The touch circle's standing buttons by key; each raises the HUD action of its name.
/// </summary>
public class CityCircleBtnCollection
{
    private static CityCircleBtnCollection _instance;

    public Dictionary<string, CityCircleBtnPara> CircleBtnPair = new Dictionary<string, CityCircleBtnPara>();

    public static CityCircleBtnCollection Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new CityCircleBtnCollection();
            }
            return _instance;
        }
    }

    /// <summary>
    /// The constructor is private, so Instance is the only way to create the table.
    /// </summary>
    private CityCircleBtnCollection()
    {
        Add("info", "btn_info", "id_info", () => UIManager.inst.publicHUD.OnInfoBtnPressed());
        Add("upgrade", "btn_upgrade", "id_upgrade", () => UIManager.inst.publicHUD.OnUpgradeBtnPressed());
        Add("train", "btn_train", "id_train", () => UIManager.inst.publicHUD.OnTrainBtnPressed());
        Add("hospital", "btn_heal", "id_heal", () => UIManager.inst.publicHUD.OnHospitalBtnPressed());
        Add("rally", "btn_rally", "id_rally", () => UIManager.inst.publicHUD.OnRallyBtnPressed());
        Add("reinforce", "btn_reinforce", "id_reinforce", () => UIManager.inst.publicHUD.OnReinforceBtnPressed());
        // Keys and handler names differ: forge calls the blacksmith handler and armory calls the
        // gambling handler.
        Add("forge", "btn_forge", "id_forge", () => UIManager.inst.publicHUD.OnBlacksmithBtnPressed());
        Add("armory", "btn_armory", "id_armory", () => UIManager.inst.publicHUD.OnGamblingBtnPressed());
        Add("enhance", "btn_enhance", "id_enhance", () => UIManager.inst.publicHUD.OnEnhanceBtnPressed());
        Add("research", "btn_research", "id_research", () => UIManager.inst.publicHUD.OnResearchBtnPressed());
        Add("trade", "btn_trade", "id_trade", () => UIManager.inst.publicHUD.OnTradeBtnPressed());
        Add("dk_detail", "btn_dragon_knight_details", "id_dragon_knight_details", () => UIManager.inst.OpenDlg("DragonKnight/DragonKnightProfileDlg", null, true, true, true));
        // Acts on whichever building controller is selected when the button is clicked, not when
        // the table is built.
        Add("actionSpeedup", "btn_speedup", "march_speedup", () => BuildingController.mSelectedBuildingController.OpenSpeedUpPopup());
        // The dk_ buttons reuse the icons and titles of forge, enhance and armory, but open their
        // dialogs directly.
        Add("dk_forge", "btn_forge", "id_forge", () => UIManager.inst.OpenDlg("Equipment/EquipmentForgeDlg", null, true, true, true));
        Add("dk_enhance", "btn_enhance", "id_enhance", () => UIManager.inst.OpenDlg("Equipment/EquipmentEnhanceDlg", null, true, true, true));
        Add("dk_armory", "btn_armory", "id_armory", () => UIManager.inst.OpenDlg("Equipment/EquipmentTreasuryDlg", null, true, true, true));
        Add("dragonPhantom", "btn_dragon_phantom", "id_dragon_phantom", () => CitadelSystem.inst.OnDragonPhantomPressed());
        Add("dragonSkillEnhance", "btn_dragon_skill_enhance", "id_dragon_skill_enhance", () => CitadelSystem.inst.OnDragonSkillEnhancePressed());
        Add("dragonSkill", "btn_dragon_skill", "id_dragon_skill", () => CitadelSystem.inst.OnDragonSkillPressed());
        Add("goods_trade", "btn_goods_trade", "id_goods_trade", () => UIManager.inst.publicHUD.OnGoodsTradeBtnPressed());
    }

    private void Add(string key, string icon, string titleid, EventDelegate.Callback action)
    {
        // The indexer replaces any earlier entry with the same key; each action is wrapped in an
        // EventDelegate.
        CircleBtnPair[key] = new CityCircleBtnPara(AtlasType.Gui_2, icon, titleid, new EventDelegate(action), true, key);
    }
}
