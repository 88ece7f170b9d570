/*
 * Shows one march as a defense slot row: owner name, total troops, a collapsible list of per-troop
 * rows and a progress bar with time left while the march is under way. Setup looks up the
 * MarchData for the given id, builds or reuses the troop rows, then calls OnSecond once so the
 * name and timer appear at once. OnSecond subscribes itself to the Oscillator second event while
 * the march is marching or returning and before its end time, and unsubscribes once it is
 * reinforcing or that time has passed. The isSecondUpdate flag records that subscription so
 * OnEnable and OnDisable can reattach or detach it when the GameObject is toggled.
 */
using UnityEngine;
using System.Collections.Generic;
using DB;

public class DefenseSlotBar : MonoBehaviour
{
    [System.Serializable]
    protected class Panel
    {
        public UILabel indexCount;
        public UISprite playerIcon;
        public UILabel playerName;
        public UILabel troopsCount;
        public Transform marchTimeContainer;
        public UISlider marchTimeSlider;
        public UILabel marchTimeLeftText;
        public UILabel LB_Reinforced;
        public UIButton BT_SlotExpend;

        public TweenRotation TweenRotate_ExpendButton;
        public TweenScale TweenScale_ExpendDetals;

        public UIWidget detailContainer;
        public UIWidget detailsTitle;
        public RallySlotBarDetail detailBarOrg;
        public UIWidget detailBarOrgWidget;

        /// <summary>
        /// Layout values used by SetupInfo: the detail container is moved down by
        /// basicContainerHalfHeight, and its height is title height + rows * detailSlotPadding +
        /// detailOffset, e.g. a title of 80 with 3 troop types gives 80 + 600 + 60 = 740.
        /// </summary>
        public int basicContainerHalfHeight = 185;
        public int detailSlotPadding = 200;
        public int detailOffset = 60;
    }
    [SerializeField]
    private Panel panel;

    /// <summary>
    /// The getter reads the id back from the cached MarchData, and the setter replaces that cache
    /// with a DB_March lookup, so an id with no record leaves _marchData null and reads back as 0.
    /// </summary>
    private long _marchId
    {
        get
        {
            if (_marchData != null)
                return _marchData.marchId;
            return 0L;
        }
        set
        {
            _marchData = DBManager.inst.DB_March.Get(value);
        }
    }
    private MarchData _marchData;

    private bool _detailExpended = false;
    /// <summary>
    /// Tweens play only when the value actually changes; assigning the current value does nothing.
    /// </summary>
    public bool detailExpended
    {
        get { return _detailExpended; }
        set
        {
            if (value != _detailExpended)
            {
                _detailExpended = value;
                if (_detailExpended)
                {
                    panel.TweenScale_ExpendDetals.PlayForward();
                    panel.TweenRotate_ExpendButton.PlayForward();
                }
                else
                {
                    panel.TweenScale_ExpendDetals.PlayReverse();
                    panel.TweenRotate_ExpendButton.PlayReverse();
                }
            }
        }
    }

    /// <summary>
    /// Pool of detail rows; it only grows, and rows beyond the current troop count are hidden
    /// rather than destroyed.
    /// </summary>
    private List<RallySlotBarDetail> _details = new List<RallySlotBarDetail>();

    /// <summary>
    /// The id must be set before SetupInfo, which reads the cached march; OnSecond then fills the
    /// name and timer without waiting for the next tick.
    /// </summary>
    public void Setup(int index, long marchId)
    {
        _marchId = marchId;
        SetupInfo(index);
        OnSecond(NetServerTime.inst.ServerTimestamp);
    }

    /// <summary>
    /// Setups the info.
    /// </summary>
    private void SetupInfo(int index)
    {
        // The index is zero-based, so slot 0 is shown as 1.
        panel.indexCount.text = (index + 1).ToString();
        if (_marchData == null)
            return;

        if (_marchData != null)
        {
            if (_marchData.troopsInfo.troops != null)
            {
                if (_details.Count < _marchData.troopsInfo.troops.Count)
                {
                    // Only rows past the existing pool are created; row i sits at -(i + 1) * row
                    // height, e.g. with height 50, i = 0 gives -50 and i = 2 gives -150, and is
                    // named 100 + i.
                    for (int i = _details.Count, count = _marchData.troopsInfo.troops.Count; i < count; ++i)
                    {
                        GameObject row = NGUITools.AddChild(panel.detailContainer.gameObject, panel.detailBarOrg.gameObject);
                        row.transform.localPosition = new Vector3(0, -(i + 1) * panel.detailBarOrgWidget.height);
                        row.name = string.Format("{0}", 100 + i);
                        var detail = row.GetComponent<RallySlotBarDetail>();
                        _details.Add(detail);
                    }
                }
                int _count = 0;
                // Rows are filled in the dictionary's enumeration order, one per troop type.
                foreach (var t in _marchData.troopsInfo.troops.Values)
                {
                    _details[_count].Setup(t);
                    _details[_count].gameObject.SetActive(true);
                    _count++;
                }
                // Hides rows left over from an earlier march that had more troop types.
                for (int i = _count; i < _details.Count; i++)
                {
                    _details[i].gameObject.SetActive(false);
                }

                panel.detailContainer.transform.localPosition = new Vector3(0, -panel.basicContainerHalfHeight, 0);
                panel.detailContainer.height = panel.detailsTitle.height + _count * panel.detailSlotPadding + panel.detailOffset;
                // Each setup starts collapsed; because the setter ignores unchanged values, this
                // only plays the reverse tweens if the row was expanded.
                this.detailExpended = false;
                panel.troopsCount.text = Utils.ConvertNumberToNormalString(_marchData.troopsInfo.totalCount);
            }
        }
    }

    /// <summary>
    /// True while OnSecond should receive Oscillator second events; it stays set across OnDisable
    /// so OnEnable can resubscribe.
    /// </summary>
    private bool isSecondUpdate;
    /// <summary>
    /// States other than reinforcing, marching and returning leave the labels and the subscription
    /// as they were.
    /// </summary>
    public void OnSecond(int serverTime)
    {
        if (_marchData == null)
            return;

        panel.playerName.text = _marchData.ownerUserName;

        if (_marchData.state == MarchData.MarchState.reinforcing)
        {
            panel.marchTimeContainer.gameObject.SetActive(false);
            panel.LB_Reinforced.gameObject.SetActive(true);
            RemoveSecondUpdate();
        }
        else if (_marchData.state == MarchData.MarchState.marching || _marchData.state == MarchData.MarchState.returning)
        {
            if (NetServerTime.inst.ServerTimestamp < _marchData.timeDuration.endTime)
            {
                panel.marchTimeContainer.gameObject.SetActive(true);
                // The slider shows the elapsed fraction: start 1000, end 1100 and
                // oneOverTimeDuration 0.01 at time 1025 give 0.25, and the label shows 75 seconds
                // left.
                panel.marchTimeSlider.value = _marchData.timeDuration.oneOverTimeDuration * (NetServerTime.inst.ServerTimestamp - _marchData.timeDuration.startTime);
                panel.marchTimeLeftText.text = Utils.FormatTime(_marchData.timeDuration.endTime - NetServerTime.inst.ServerTimestamp, false, false, true);
                // The flag check inside AddSecondUpdate stops the handler being added again on
                // every tick.
                AddSecondUpdate();
            }
            else
            {
                // Once the end time is reached, the timer is hidden, the reinforced label is shown
                // and ticking stops.
                panel.marchTimeContainer.gameObject.SetActive(false);
                panel.LB_Reinforced.gameObject.SetActive(true);
                RemoveSecondUpdate();
            }
        }
    }

    private void AddSecondUpdate()
    {
        if (!isSecondUpdate)
        {
            Oscillator.Instance.secondEvent += OnSecond;
            isSecondUpdate = true;
        }
    }

    private void RemoveSecondUpdate()
    {
        if (isSecondUpdate)
        {
            // Unsubscribes only when the Oscillator reports it is available, but clears the flag
            // either way.
            if (Oscillator.IsAvailable)
            {
                Oscillator.Instance.secondEvent -= OnSecond;
            }
            isSecondUpdate = false;
        }
    }

    /// <summary>
    /// Restores the subscription after the object is re-enabled; on the first enable before Setup
    /// the flag is false and nothing is added.
    /// </summary>
    public void OnEnable()
    {
        if (isSecondUpdate)
        {
            Oscillator.Instance.secondEvent += OnSecond;
        }
    }

    /// <summary>
    /// Detaches without clearing isSecondUpdate, so the next OnEnable reattaches.
    /// </summary>
    public void OnDisable()
    {
        if (isSecondUpdate)
        {
            if (Oscillator.IsAvailable)
            {
                Oscillator.Instance.secondEvent -= OnSecond;
            }
        }
    }

    /// <summary>
    /// Flips the expanded state, which plays the matching tweens through the property setter.
    /// </summary>
    public void OnExpandButtonClick()
    {
        this.detailExpended = !this.detailExpended;
    }
}
