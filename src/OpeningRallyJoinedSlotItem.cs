/*
 * Fills one joined-member row of the opening rally list with fixed showcase data and toggles its
 * detail panel. SetData chooses the portrait number, localized name key and troop count for a slot
 * index. UpdateUI writes them to the widgets and builds four skill icons from tier-10 unit
 * statistics. OnClickHandler flips the open state and, after a short delay, sizes the background
 * to the measured content, then reports through OnOpenCallBackDelegate so the parent list can
 * re-lay itself out.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class OpeningRallyJoinedSlotItem : MonoBehaviour
{
    public class Para
    {
        /// <summary>
        /// A number passed to DB.UserData.GetPortraitIconPath to find the portrait.
        /// </summary>
        public int iconname;
        public string name;
        public int troopcount;   
    }

    public UITexture playerIcon;
    public UILabel playerName;
    public UILabel troopsCount;
    public UILabel tip;
    public GameObject OpenContent;
    public UISprite openBg;
    public UISprite normalBg;
    public UITable childContainer;

    private bool isOpen = false;
    public IconGroup skillGroup;

    private const string TEXTURE_PATH_PRE = "Texture/Unit/portrait_unit_";

    private bool fistTime = true;

    public System.Action OnOpenCallBackDelegate;

    public void SetData(int index)
    {
        Para pr = new Para();
        // There is no case for index 2, which OpeningRallySlotItem shows as an empty slot. Any
        // unmatched index leaves the defaults: icon 0, a null name key and 0 troops.
        switch (index)
        {
            case 0:
                pr.iconname = 8;
                pr.name = "intro_rally_member_1";
                pr.troopcount = 300000;
                break;
            case 1:
                pr.iconname = 3;
                pr.name = "intro_rally_member_2";
                pr.troopcount = 300000;
                break;
            case 3:
                pr.iconname = 0;
                pr.name = "intro_rally_member_3";
                pr.troopcount = 300000;
                break;
            case 4:
                pr.iconname = 7;
                pr.name = "intro_rally_member_4";
                pr.troopcount = 300000;
                break;
            case 5:
                pr.iconname = 6;
                pr.name = "intro_rally_member_5";
                pr.troopcount = 300000;
                break;
        }
        UpdateUI(pr);
        childContainer.repositionNow = true;
        childContainer.Reposition();
    }

    void UpdateUI(Para pr)
    {
        troopsCount.text = pr.troopcount.ToString();
        playerName.text = I2.Loc.ScriptLocalization.Get(pr.name, true);
        var path = DB.UserData.GetPortraitIconPath(pr.iconname);
        BuilderFactory.Instance.HandyBuild(playerIcon, path, null);
        skillGroup.CreateIcon(GetSkillIconData());
    }
    /// <summary>
    /// Statistics rows are looked up by fixed IDs. Each icon's name key is the row's ID plus
    /// "_name" and its tier is shown in Roman numerals, while the power text is always 100,000.
    /// </summary>
    List<IconData> GetSkillIconData()
    {
        List<IconData> result = new List<IconData>();
        List<Unit_StatisticsInfo> troops = new List<Unit_StatisticsInfo>();
        Unit_StatisticsInfo troop;
        troop = ConfigManager.inst.DB_Unit_Statistics.GetData("infantry_t10");
        troops.Add(troop);
        troop = ConfigManager.inst.DB_Unit_Statistics.GetData("cavalry_t10");
        troops.Add(troop);
        troop = ConfigManager.inst.DB_Unit_Statistics.GetData("ranged_t10");
        troops.Add(troop);
        troop = ConfigManager.inst.DB_Unit_Statistics.GetData("siege_t10");
        troops.Add(troop);

        for (int i = 0; i < troops.Count; i++)
        {
            troop = troops[i];
            // The portrait path is TEXTURE_PATH_PRE followed by the row's Image value.
            var path = string.Format("{0}{1}", TEXTURE_PATH_PRE, troop.Image);
            var name = I2.Loc.ScriptLocalization.Get(string.Format("{0}{1}", troop.ID, "_name"), true);
            var powervalue = "100,000";
            IconData item = new IconData(path, new string[] 
            {
					name,
					powervalue,
					Utils.GetRomaNumeralsBelowTen(troop.Troop_Tier)
			});
            result.Add(item);
        }
        return result;
    }

    public void OnClickHandler()
    {
        // Clicks are ignored while the row is inactive.
        if (!gameObject.activeSelf)
            return;
        isOpen = !isOpen;
        NGUITools.SetActive(OpenContent, isOpen);

        // The background stays hidden while the layout changes, and the resize waits 0.01 s so the
        // bounds are measured after the toggle above has taken effect.
        NGUITools.SetActive(normalBg.gameObject, false);
        Utils.ExecuteInSecs(0.01f, () =>
        {
            if (!isOpen)
                this.normalBg.height = 255;
            else
            {
                var bounds = NGUIMath.CalculateRelativeWidgetBounds(transform, false);
                // The first opening uses the measured height as is; later openings add 80. For
                // example, bounds of 400 give 400 the first time and 480 after that.
                if (fistTime)
                {
                    fistTime = false;
                    this.normalBg.height = (int)bounds.size.y;
                } else {
                    this.normalBg.height = (int)bounds.size.y + 80;
                }
            }
            NGUITools.SetActive(normalBg.gameObject, true);
            // Adds a widget collider to the parent object after the background resize.
            NGUITools.AddWidgetCollider(transform.parent.gameObject);
            childContainer.Reposition();
            if (OnOpenCallBackDelegate != null)
                OnOpenCallBackDelegate.Invoke();
        });
    }

    public void Clear()
    {
        // Releases the portrait texture built in UpdateUI.
        BuilderFactory.Instance.Release(playerIcon);
    }
}
