/*
 * Builds the list of assistant groups for one type as clickable category rows in a pooled table.
 * Show stores the type and a preferred group, then rebuilds: old rows are released, groups are
 * sorted by ascending priority, and level-limited groups are skipped. The rebuild then simulates a
 * click on the preferred group, or on the first row if that group is absent. The click sets
 * CategoryId and raises OnCategoryClicked, so the owner can show matching content. A type with
 * only one group has its row hidden but still selected.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TutorialHelperCategoryView : MonoBehaviour
{
    [SerializeField]
    UIScrollView _scrollView = null;

    [SerializeField]
    UITable _table = null;

    [SerializeField]
    GameObject _itemPrefab = null;

    /// <summary>
    /// Keyed by group internalId. A repeated id in the config list would make Add throw.
    /// </summary>
    private Dictionary<long, Category> _itemDict = new Dictionary<long, Category>();

    private GameObjectPool _itemPool = new GameObjectPool();

    private long _typeId;
    private long _categoryId;
    private long _defaultGroupId;

    public long CategoryId
    {
        get { return _categoryId; }
    }

    public AssistantGroupInfo GroupInfo
    {
        get
        {
            // Looked up on each access; before any click it uses the default id 0.
            return ConfigManager.inst.DB_AssistantGroup.Get(_categoryId);
        }
    }

    public Action<long> OnCategoryClicked;

    #region public

    public void Show(long typeId, long groupId = 0)
    {
        _typeId = typeId;
        _defaultGroupId = groupId;
        UpdateUI();
    }

    /// <summary>
    /// Deactivates the template prefab along with releasing every row.
    /// </summary>
    public void Hide()
    {
        _itemPrefab.SetActive(false);

        ClearData();
    }

    /// <summary>
    /// Counts only rows that are active in the hierarchy. With a single group this is 0, because
    /// UpdateUI hides the lone row.
    /// </summary>
    public int GetCount()
    {
        int count = 0;
        foreach (var item in _itemDict)
        {
            if (item.Value.gameObject.activeInHierarchy)
                count += 1;
        }
        return count;
    }
    #endregion

    #region click event

    /// <summary>
    /// The id arrives boxed as object, and unboxing needs a long exactly.
    /// </summary>
    private void OnCategoryClick(object categoryId)
    {
        _categoryId = (long)categoryId;

        if (this.OnCategoryClicked != null)
            this.OnCategoryClicked((long)categoryId);
    }

    #endregion

    #region prvie data
    /// <summary>
    /// Handlers are removed before release so that a pooled object reused later does not call
    /// OnCategoryClick twice.
    /// </summary>
    private void ClearData()
    {
        foreach (var item in _itemDict)
        {
            item.Value.OnCategoryClicked -= OnCategoryClick;
            GameObject obj = item.Value.gameObject;
            obj.SetActive(false);
            _itemPool.Release(obj);
        }
        _itemDict.Clear();
        _itemPool.Clear();
    }

    private void Reposition()
    {
        _table.repositionNow = true;
        _table.Reposition();
        _scrollView.ResetPosition();
    }

    private Category GenerateSlot()
    {
        // The pool is initialized with the template and the table as parent before every take.
        _itemPool.Initialize(_itemPrefab, _table.gameObject);

        GameObject obj = _itemPool.AddChild(_table.gameObject);
        obj.SetActive(true);

        Category slot = obj.GetComponent<Category>();
        slot.OnCategoryClicked += OnCategoryClick;
        return slot;
    }

    private void UpdateUI()
    {
        Hide();

        List<AssistantGroupInfo> infoList = ConfigManager.inst.DB_AssistantGroup.GetInfoListByTypeId(_typeId);
        if (infoList != null)
        {
            infoList.Sort((AssistantGroupInfo a, AssistantGroupInfo b) =>
            {
                return a.priority.CompareTo(b.priority);
            });

            for (int i = 0; i < infoList.Count; ++i)
            {

                if (infoList[i].IsLevelLimited)
                    continue;

                Category slot = GenerateSlot();
                slot.SetData(infoList[i].internalId, infoList[i].locKey);

                _itemDict.Add(infoList[i].internalId, slot);
            }
        }

        // The lone row is hidden, but it is still clicked below, so CategoryId and the event are
        // still set.
        if (_itemDict.Count == 1)
        {
            foreach (var item in _itemDict)
            {
                item.Value.gameObject.SetActive(false);
            }
        }

        bool groupExist = false;
        foreach (var item in _itemDict)
        {
            if (item.Key == _defaultGroupId)
            {
                groupExist = true;
                break;
            }
        }

        // With the preferred group present, only that row is clicked; otherwise the first row the
        // dictionary enumerates is clicked. An empty list selects nothing.
        foreach (var item in _itemDict)
        {
            if (groupExist)
            {
                if (item.Key == _defaultGroupId)
                {
                    item.Value.OnCategoryClick();
                    item.Value.ResetCategory();
                    break;
                }
            }
            else
            {
                item.Value.OnCategoryClick();
                item.Value.ResetCategory();
                break;
            }
        }
        Reposition();
    }

    #endregion
}
