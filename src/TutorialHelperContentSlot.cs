/*
 * Renders one assistant sort entry: a header with icon and name, plus the entries configured for
 * that sort id. With one entry, the slot shows that entry directly through the template's sub-slot
 * in a single-row layout. With several, the header collapses and expands; when expanded, a pooled
 * sub-slot is built per entry, and the background's height follows the number of visible rows.
 * IsSlotShouldShow decides, from game state, whether each entry is visible, and the whole slot
 * hides itself when none pass.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TutorialHelperContentSlot : MonoBehaviour
{
    [SerializeField]
    UIScrollView _scrollView = null;

    [SerializeField]
    UITable _table = null;

    [SerializeField]
    GameObject _itemPrefab = null;

    [SerializeField]
    UILabel _description = null;

    [SerializeField]
    UISprite _spriteExpanded = null;

    [SerializeField]
    UISprite _spriteCollapsed = null;

    [SerializeField]
    GameObject _objTopContent = null;

    [SerializeField]
    UISprite _spriteBackground = null;

    [SerializeField]
    UISprite _spriteSubBackground = null;

    [SerializeField]
    UITexture _textureIcon = null;

    [SerializeField]
    Transform _transformSingle = null;

    [SerializeField]
    Transform _transformMulti = null;

    [SerializeField]
    Transform _transformTextNode = null;

    private Dictionary<long, TutorialHelperContentSubSlot> _itemDict = new Dictionary<long, TutorialHelperContentSubSlot>();

    private GameObjectPool _itemPool = new GameObjectPool();

    private long _sortId;
    private List<AssistantMainInfo> _infoList;

    private bool _expanded = false;
    public bool Expanded
    {
        get { return _expanded; }
    }

    public Action<bool> OnArrowClicked;

    public long SortId
    {
        get { return _sortId; }
    }

    /// <summary>
    /// Must run before OnArrowClick or UpdateUI, because both read _infoList. The list returned by
    /// the config is sorted in place by ascending priority.
    /// </summary>
    public void SetData(long sortId, bool expanded = false)
    {
        _expanded = expanded;

        _sortId = sortId;
        _infoList = ConfigManager.inst.DB_AssistantMain.GetInfoListBySortId(_sortId);
        _infoList.Sort((AssistantMainInfo a, AssistantMainInfo b) =>
        {
            return a.priority.CompareTo(b.priority);
        });

        UpdateUI();
        UpdateArrowStatus();
    }

    /// <summary>
    /// Rebuilds with fromUIClick set, so toggling keeps the scroll view where the user left it,
    /// then reports the new state.
    /// </summary>
    public void OnArrowClick()
    {
        _expanded = !_expanded;

        UpdateUI(true);
        UpdateArrowStatus();

        if (this.OnArrowClicked != null)
            this.OnArrowClicked(_expanded);
    }

    private void UpdateArrowStatus()
    {
        NGUITools.SetActive(_spriteExpanded.gameObject, _expanded);
        NGUITools.SetActive(_spriteCollapsed.gameObject, !_expanded);
    }

    /// <summary>
    /// The header text comes from the sort config, with "~" when the sort id is missing. The
    /// background is shown only while expanded.
    /// </summary>
    private void UpdateUI(bool fromUIClick = false)
    {
        _itemPool.Initialize(_itemPrefab, _table.gameObject);
        _itemPrefab.SetActive(false);


        _spriteBackground.gameObject.SetActive(_expanded);


        AssistantSortInfo sortInfo = ConfigManager.inst.DB_AssistantSort.Get(_sortId);
        if (sortInfo != null)
        {
            _description.text = sortInfo.LocName;
            BuilderFactory.Instance.HandyBuild(_textureIcon, sortInfo.ImagePath, null, true, true);
        }
        else
        {
            _description.text = "~";
        }

        // Single-entry layout: the template itself becomes the visible row, the header text is
        // replaced by the entry's name, the icon moves to the single anchor, and the text is
        // shifted 160 units right. The entry's visibility decides whether the whole slot is shown.
        if (_infoList.Count == 1)
        {
            NGUITools.SetActive(_objTopContent, false);
            NGUITools.SetActive(_itemPrefab, true);
            _description.text = _infoList[0].LocName;
            _textureIcon.transform.parent.parent = _transformSingle;
            _textureIcon.transform.parent.localPosition = Vector3.zero;

            _transformTextNode.localPosition = Vector3.right * 160;



            CheckSlotShouldShow(_infoList[0], this.gameObject);

            TutorialHelperContentSubSlot subSlot = _itemPrefab.GetComponent<TutorialHelperContentSubSlot>();
            if (subSlot)
                subSlot.SetData(_infoList[0], _sortId, true);
        }
        else
        {
            // Sub-slots are always released. In the collapsed state none are rebuilt, but every
            // entry is still checked to decide the slot's own visibility.
            ClearData();

            if (_expanded)
            {
                for (int i = 0; i < _infoList.Count; ++i)
                {
                    TutorialHelperContentSubSlot slot = GenerateSlot();
                    slot.SetData(_infoList[i], _sortId, false);

                    CheckSlotShouldShow(_infoList[i], slot.gameObject);

                    // Keyed by list index, so keys are 0 to Count-1.
                    _itemDict.Add(i, slot);
                }
            }
           
            CheckSelfShouldShow();

            // For example, 3 visible sub-slots of height 60 give 3 * 60 + 10 = 190. Collapsed, or
            // after CheckSelfShouldShow hid this slot, the count is 0 and the height is 10.
            _spriteBackground.height = GetActiveObjCount() * _spriteSubBackground.height + 10;
            _textureIcon.transform.parent.parent = _transformMulti;
            _textureIcon.transform.parent.localPosition = Vector3.zero;
            _transformTextNode.localPosition = Vector3.zero;

            Reposition(fromUIClick);
        }
    }

    /// <summary>
    /// Shows the slot if at least one entry passes IsSlotShouldShow, and hides it otherwise.
    /// </summary>
    private void CheckSelfShouldShow()
    {
        bool show = false;
        for (int i = 0; i < _infoList.Count; ++i)
        {
            if (IsSlotShouldShow(_infoList[i]))
            {
                show = true;
            }
        }
        NGUITools.SetActive(this.gameObject, show);
    }

    private int GetActiveObjCount()
    {
        int count = 0;
        foreach (var item in _itemDict)
        {
            if (item.Value.gameObject.activeInHierarchy)
                count += 1;
        }
        return count;
    }

    private void CheckSlotShouldShow(AssistantMainInfo mainInfo, GameObject obj)
    {
        NGUITools.SetActive(obj, IsSlotShouldShow(mainInfo));
    }

    /// <summary>
    /// Level-limited entries are always hidden. The gotoType checks are tried before the formula
    /// checks, and any other entry is shown. idle_build_queue is shown while either queue has room.
    /// idle_research_queue is shown only when no research is running and a university exists.
    /// </summary>
    private bool IsSlotShouldShow(AssistantMainInfo mainInfo)
    {
        if (mainInfo.IsLevelLimited)
            return false;

        if (mainInfo.gotoType == "resource_collect")
            return TutorialHelperPayload.Instance.IsResourceCollectGuideShow();

        if (mainInfo.gotoType == "iap")
            return TutorialHelperPayload.Instance.HasAvaliablePackage(mainInfo);

        if (mainInfo.gotoType == "daily_iap")
            return TutorialHelperPayload.Instance.HasDailyIapGuide(mainInfo);

        if (mainInfo.formula == "idle_build_queue")
            return !BuildQueueManager.Instance.IsNormalQueueFull() || !BuildQueueManager.Instance.IsAdditionQueueFull();


        if (mainInfo.formula == "idle_research_queue")
        {
            int count = ResearchManager.inst.CurrentResearch == null ? 0 : 1;
            bool unlocked = false;
            if(count>= 1)
            {
                unlocked = true;
            }
            CityManager.BuildingItem building = CityManager.inst.GetBuildingFromType("university");
            return building != null && !unlocked;
        }

        if (mainInfo.formula == "anniversary_champion_worship_times")
            return TutorialHelperPayload.Instance.IsAnniversaryChampionOpen(mainInfo.internalId);

        return true;
    }

    #region prvie data
    /// <summary>
    /// Also clears the template's own sub-slot, since the single-entry layout displays data through
    /// it.
    /// </summary>
    public void ClearData()
    {
        foreach (var item in _itemDict)
        {
            item.Value.ClearData();


            GameObject obj = item.Value.gameObject;
            obj.SetActive(false);
            _itemPool.Release(obj);
        }
        _itemDict.Clear();

        _itemPool.Clear();

        TutorialHelperContentSubSlot subSlot = _itemPrefab.GetComponent<TutorialHelperContentSubSlot>();
        if (subSlot)
            subSlot.ClearData();
    }

    /// <summary>
    /// The scroll position is reset only for data-driven rebuilds, not for arrow toggles.
    /// </summary>
    private void Reposition(bool fromUIClick = false)
    {
        _table.repositionNow = true;
        _table.Reposition();

        if (!fromUIClick)
        {
            _scrollView.ResetPosition();
        }
    }

    private TutorialHelperContentSubSlot GenerateSlot()
    {
        GameObject obj = _itemPool.AddChild(_table.gameObject);
        obj.SetActive(true);
        // Sub-rows are drawn at 95% scale.
        obj.transform.localScale = Vector3.one * 0.95f;

        return obj.GetComponent<TutorialHelperContentSubSlot>();
    }

    #endregion
}
