/*
 * Shows one march in an embassy slot: slot number, owner name, portrait and hero level, total
 * troops, dragon details and a collapsible list of troop rows sorted by tier. Setup reads the
 * MarchData from DB_March and the owner's user and hero records from other DB tables, then
 * collapses the row. _detailExpended starts as true, so the collapse at the end of the first Setup
 * is a real change and plays the reverse tweens. The owning view reacts through two callbacks: one
 * gets the owner uid when the send-home button is pressed, the other gets the new expanded state
 * after a toggle.
 */
using UnityEngine;
using System.Collections.Generic;
using DB;

public class EmbassySlotBar : MonoBehaviour
{
    /// <summary>
    /// Receives data.uid, which is 0 when Setup found no march.
    /// </summary>
    public System.Action<long> onSendTroopsHomeClick;
    /// <summary>
    /// Receives the expanded state as it is after the toggle.
    /// </summary>
    public System.Action<bool> onExpandMarkClick;
    [System.Serializable]
    protected class Panel
    {
        public UILabel slotIndex;
        public UILabel playerName;
        public UILabel troopCount;
        public UILabel playerLevel;
        public UITexture playerIcon;

        public const string STATE_LOCKED_TEXT = "LOCKED WAR SLOT";
        public const string STATE_UNLOCKED_TEXT = "SEND TROOPS";

        public UIButton BT_SendTroopsHome;
        public UIButton BT_SlotExpend;

        public TweenRotation TweenRotate_ExpendButton;
        public TweenScale TweenScale_ExpendDetals;
        public TweenScale TweenScale_ExpendDragon;
        public TweenScale TweenScale_ExpandNoDragon;

        public GameObject dragonIcon;
        public GameObject dragonPhantomIcon;
        public UIWidget DetailContainer;
        public UIWidget DetailsTitle;
        public EmbassySlotBarDetail DetailBarOrg;
        public UIWidget DetailBarOrgWidget;
        public DragonUIInfo dragonUIInfo;
        public GameObject noDragonInfo;
    }
    [SerializeField]
    private Panel panel;

    /// <summary>
    /// Snapshot of what Setup resolved; uid is kept so the send-home callback needs no further
    /// lookup.
    /// </summary>
    private struct Data
    {
        public int slotIndex;
        public long marchId;
        public long uid;
        public MarchData marchData;
    }
    private Data data;

    /// <summary>
    /// Starts true so the first Setup's assignment of false counts as a change and collapses the
    /// row.
    /// </summary>
    private bool _detailExpended = true;
    public bool detailExpended
    {
        get { return _detailExpended; }
        set
        {
            // Tweens play only when the value changes; assigning the current value does nothing.
            if (value != _detailExpended)
            {
                _detailExpended = value;
                if (_detailExpended)
                {
                    panel.TweenScale_ExpendDetals.PlayForward();
                    panel.TweenRotate_ExpendButton.PlayForward();
                    panel.TweenScale_ExpendDragon.PlayForward();
                    panel.TweenScale_ExpandNoDragon.PlayForward();
                }
                else
                {
                    panel.TweenScale_ExpendDragon.PlayReverse();
                    panel.TweenScale_ExpendDetals.PlayReverse();
                    panel.TweenRotate_ExpendButton.PlayReverse();
                    panel.TweenScale_ExpandNoDragon.PlayReverse();
                }
            }
        }
    }


    private List<EmbassySlotBarDetail> _details = new List<EmbassySlotBarDetail>();

    public void Setup(int slotIndex, long marchId)
    {
        data.marchId = marchId;
        data.slotIndex = slotIndex;
        // The slot index is displayed as passed, with no +1.
        panel.slotIndex.text = slotIndex.ToString();
        data.marchData = DBManager.inst.DB_March.Get(marchId);
        // The owner uid falls back to 0 when the march is not in DB_March.
        data.uid = data.marchData != null ? data.marchData.ownerUid : 0L;

        if (data.marchData != null)
        {
            if (panel.dragonUIInfo != null)
            {
                // The dragon panel is shown for marches with a dragon, and the no-dragon
                // placeholder for the rest.
                NGUITools.SetActive(panel.dragonUIInfo.gameObject, data.marchData.withDragon);
            }

            NGUITools.SetActive(panel.noDragonInfo, !data.marchData.withDragon);

            // The real and phantom dragon icons are set separately from the march's two checks.
            NGUITools.SetActive(panel.dragonIcon,data.marchData.HasRealDragon());
            NGUITools.SetActive(panel.dragonPhantomIcon,data.marchData.HasPhantomDragon());

            if (data.marchData.withDragon)
            {
                string action = string.Empty;
                // Picks the dragon action for the march type: gather maps to gather, monster and
                // world boss attacks to attack_monster, reinforce to defend, and every other type
                // to attack.
                switch (data.marchData.type)
                {
                    case MarchData.MarchType.gather:
                        action = "gather";
                        break;
                    case MarchData.MarchType.encamp:
                    case MarchData.MarchType.city_attack:
                    case MarchData.MarchType.encamp_attack:
                    case MarchData.MarchType.gather_attack:
                    case MarchData.MarchType.wonder_attack:
                    case MarchData.MarchType.rally_attack:
                    case MarchData.MarchType.rally:
                        action = "attack";
                        break;
                    case MarchData.MarchType.monster_attack:
                    case MarchData.MarchType.world_boss_attack:
                        action = "attack_monster";
                        break;
                    case MarchData.MarchType.reinforce:
                        action = "defend";
                        break;
                    default:
                        action = "attack";
                        break;
                }

                if (panel.dragonUIInfo != null)
                {
                    panel.dragonUIInfo.SetDragonOwnerData(data.marchData.marchId, data.marchData.dragon.phantomEndTime);
                    panel.dragonUIInfo.SetDragon(data.marchData.dragonId, action, (int)data.marchData.dragon.tendency, data.marchData.dragon.level, data.marchData.dragon.phantomEndTime);
                }
            }

            if (data.marchData.troopsInfo.troops != null)
            {
                panel.troopCount.text = Utils.ConvertNumberToNormalString(data.marchData.troopsInfo.totalCount);

                // Counts from 1, so row i sits at -i * row height; e.g. with 2 pooled rows and 4
                // troop types, rows 3 and 4 are created at -3h and -4h and named slot_1003 and
                // slot_1004.
                for (int i = _details.Count + 1; i <= data.marchData.troopsInfo.troops.Count; i++)
                {
                    GameObject row = NGUITools.AddChild(panel.DetailContainer.gameObject, panel.DetailBarOrg.gameObject);
                    row.transform.localPosition = new Vector3(0, -i * panel.DetailBarOrgWidget.height);
                    row.name = string.Format("slot_{0}", 1000 + i);
                    var detail = row.GetComponent<EmbassySlotBarDetail>();
                    _details.Add(detail);
                }
                int _count = 0;
                List<KeyValuePair<Unit_StatisticsInfo, int>> sortList = new List<KeyValuePair<Unit_StatisticsInfo, int>>();
                var troops = data.marchData.troopsInfo.troops;
                foreach (var k in troops.Keys)
                {
                    var info = ConfigManager.inst.DB_Unit_Statistics.GetData(k);
                    if (info != null)
                    {
                        sortList.Add(new KeyValuePair<Unit_StatisticsInfo, int>(info, troops[k].Count));
                    }
                    // The counter includes troop types with no config; such a type gets no sorted
                    // entry and no visible row.
                    _count++;
                }

                // Orders by Troop_Tier descending, then Priority ascending within a tier; e.g.
                // (tier 3, priority 2), (tier 1), (tier 3, priority 1) becomes (3, 1), (3, 2),
                // (1).
                sortList.Sort((KeyValuePair<Unit_StatisticsInfo, int> a, KeyValuePair<Unit_StatisticsInfo, int> b) =>
                {
                    if (a.Key.Troop_Tier == b.Key.Troop_Tier)
                    {
                        return a.Key.Priority.CompareTo(b.Key.Priority);           
                    }
                    return b.Key.Troop_Tier.CompareTo(a.Key.Troop_Tier);
                });

                // Rows are filled in sorted order; pooled rows past the sorted count are hidden.
                for (int i = 0; i < sortList.Count; i++)
                {
                    _details[i].Setup(sortList[i].Key.ID, sortList[i].Value);
                    _details[i].gameObject.SetActive(true);
                }
                for (int i = sortList.Count; i < _details.Count; i++)
                {
                    _details[i].gameObject.SetActive(false);
                }
                // Height = title + _count * 200 + 60, e.g. a title of 80 with 3 troop types gives
                // 740.
                panel.DetailContainer.height = panel.DetailsTitle.height + _count * 200 + 60;
                // The container starts scaled to zero height; the expand tweens then scale it.
                panel.DetailContainer.transform.localScale = new Vector3(1f, 0, 1f);
            }
            // If the user is not found, the name and portrait keep whatever an earlier Setup put
            // there.
            var userData = DBManager.inst.DB_User.Get(data.marchData.ownerUid);
            if (userData != null)
            {
                panel.playerName.text = userData.userName;
                CustomIconLoader.Instance.requestCustomIcon(panel.playerIcon, userData.PortraitIconPath, userData.Icon);

                LordTitlePayload.Instance.ApplyUserAvator(panel.playerIcon, userData.LordTitle, 1);
            }

            var heroData = DBManager.inst.DB_hero.Get(data.marchData.ownerUid);
            if (heroData != null)
                panel.playerLevel.text = heroData.level.ToString();

            // The level label is shown only when hero data exists for the owner.
            NGUITools.SetActive(panel.playerLevel.gameObject, heroData != null);
        }
        // Runs even when no march was found, so the row always ends collapsed.
        this.detailExpended = false;
    }

    /// <summary>
    /// Toggles first, then reports the new state to the listener.
    /// </summary>
    public void OnExpandedClick()
    {
        this.detailExpended = !this.detailExpended;
        if (onExpandMarkClick != null)
        {
            onExpandMarkClick(detailExpended);
        }
    }

    /// <summary>
    /// Passes the owner uid stored by Setup.
    /// </summary>
    public void OnSendTroopsHomeClick()
    {
        if (onSendTroopsHomeClick != null)
        {
            onSendTroopsHomeClick(data.uid);
        }

    }
}
