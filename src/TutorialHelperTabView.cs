/*
 * Builds one TutorialHelperTabSlot per configured assistant type under a table, remembers the last
 * picked type and forwards picks through OnTabSlotClicked. Show always rebuilds from scratch. Hide
 * unsubscribes the old slots and returns them to the pool. New slots are then generated,
 * subscribed, filled and laid out again.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TutorialHelperTabView : MonoBehaviour 
{
    [SerializeField]
    UIScrollView _scrollView;
    [SerializeField]
    UITable _table;
    [SerializeField]
    GameObject _itemPrefab;

    public System.Action<AssistantTypeInfo> OnTabSlotClicked;
    /// <summary>
    /// Keyed by position in the type list, not by type ID.
    /// </summary>
    Dictionary<long, TutorialHelperTabSlot> _itemDict = new Dictionary<long, TutorialHelperTabSlot>();
    GameObjectPool _itemPool = new GameObjectPool();
    AssistantTypeInfo _typeInfo;

    public AssistantTypeInfo TypeInfo
    {
        get { return _typeInfo; }
    }

    public void Show(long typeId = 0)
    {
        UpdateUI(typeId);
    }

    public void Hide()
    {
        _itemPrefab.SetActive(false);
        ClearData();
    }

    void UpdateUI(long typeId = 0)
    {
        Hide();
        List<AssistantTypeInfo> types = ConfigManager.inst.DB_AssistantType.GetInfoList();
        if (types != null)
        {
            // Picks the tab whose internalId equals typeId, or the first tab when none matches.
            // For example, IDs 5, 7 and 9 with typeId 7 select index 1, while the default 0
            // selects index 0 unless some type has ID 0.
            bool hasKey = types.FindIndex((x) => x.internalId == typeId) > -1;
            for (int i = 0; i < types.Count; i++)
            {
                // GenerateSlot subscribes before SetData runs, so the initial pick already sets
                // TypeInfo and raises OnTabSlotClicked during the build.
                TutorialHelperTabSlot slot = GenerateSlot();
                if (hasKey)
                {
                    slot.SetData(types[i], i, types[i].internalId == typeId);
                }
                else
                {
                    slot.SetData(types[i], i, i == 0);
                }
                _itemDict.Add(i, slot);
            }
        }
        Reposition();
    }

    void OnSlotClicked(AssistantTypeInfo typeInfo)
    {
        _typeInfo = typeInfo;
        if (OnTabSlotClicked != null)
        {
            OnTabSlotClicked(typeInfo);
        }
    }

    void ClearData()
    {
        foreach (var kvp in _itemDict)
        {
            // Unsubscribing stops pooled slots from calling back into this view after they are
            // reused.
            kvp.Value.OnSlotClicked -= OnSlotClicked;
            GameObject go = kvp.Value.gameObject;
            go.SetActive(false);
            _itemPool.Release(go);
        }
        _itemDict.Clear();
        _itemPool.Clear();
    }

    void Reposition()
    {
        _table.repositionNow = true;
        _table.Reposition();
        _scrollView.ResetPosition();
    }

    TutorialHelperTabSlot GenerateSlot()
    {
        _itemPool.Initialize(_itemPrefab, _table.gameObject);
        GameObject go = _itemPool.AddChild(_table.gameObject);
        go.SetActive(true);
        TutorialHelperTabSlot slot = go.GetComponent<TutorialHelperTabSlot>();
        slot.OnSlotClicked += OnSlotClicked;
        return slot;
    }
}
