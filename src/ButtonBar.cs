using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent (typeof (UIGrid))]
public class ButtonBar : MonoBehaviour {
	public UIToggle toggleItemPrefab;

	/// <summary>
	/// Seed used to assign a group to bars that don't have a group explicitly set.
	/// </summary>
	[NonSerializedAttribute] public static int groupSeed = 100;

	/// <summary>
	/// The number of button.
	/// </summary>
	public int count = 2;

	/// <summary>
	/// Group that will receive notifications. It's a good idea to not have a group of '0'. Having them all share group '0' may cause interference.
	/// </summary>
	[NonSerialized]
	public int group = -1;

	/// <summary>
	/// The normal color of toggle.
	/// </summary>
	public Color normalColor = Color.gray;
	/// <summary>
	/// The selected color of toggle.
	/// </summary>
	public Color selectedColor = Color.red;

	Color _currentNomalColor = Color.gray;
	Color _currentSelectedColor = Color.red;

	List<Transform> _children;
	int _selectedIndex = 0;
	UIGrid grid;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	Stack<GameObject> pools = new Stack<GameObject>();
	int _currentCount = 0;

	UIToggle _currentPrefab;
	// Use this for initialization.
	void Start () {
		// A group of -1 means none was set; each such bar takes the next seed so separate bars
		// never share a radio group.
		if (group == -1) {
			group = groupSeed;
			groupSeed++;
		}
		grid = gameObject.GetComponent<UIGrid>();
		grid.arrangement = UIGrid.Arrangement.Horizontal;
		grid.hideInactive = true;
		// Buttons already saved under the bar are taken in, so the first rebuild pools and reuses
		// them instead of adding count more.
		_children = grid.GetChildList();
	}

	void ReCreate() {
		if (toggleItemPrefab == null)
			return;
		Clear();
		_currentPrefab = toggleItemPrefab;
		for(int i = 0; i < count; i++)
		{
			GameObject childObj = GetItem();
			UIToggle childToggle = childObj.GetComponent<UIToggle>();
			// Every item shares the bar's own onChange list, so clearing it in Dispose silences
			// all items at once.
			childToggle.onChange = onChange;
			childToggle.group = group;
		}
		// The child list is re-read from the grid, so it holds every child the grid reports,
		// including ones not made in this pass.
		_children = grid.GetChildList();
		_currentCount = count;
		grid.repositionNow = true;
		grid.Reposition();

		if (_selectedIndex >= _children.Count)
			_selectedIndex = 0;
        ResetSelected();
	}

	/// <summary>
	/// Reuses pooled items first, skipping entries whose objects were destroyed; falls back to a
	/// new child of the prefab only when the pool holds no live object.
	/// </summary>
	GameObject GetItem() {
		GameObject item = null;
		if(pools.Count > 0) {
			while (pools.Count > 0) {
				item = pools.Pop();
				if(item != null) {
					NGUITools.SetActive(item, true);
					return item;
				}
			}
			item = NGUITools.AddChild(gameObject, toggleItemPrefab.gameObject);
		} else {
			item = NGUITools.AddChild(gameObject, toggleItemPrefab.gameObject);
		}
		return item;
	}

	/// <summary>
	/// Sets the color of the button label.
	/// </summary>
	/// <param name="index">Index.</param>
	/// <param name="color">Color.</param>
	public void SetButtonLabelColor(int index, Color color) {
		if(index < _children.Count) {
			GameObject obj = _children[index].gameObject;
			UILabel label = obj.GetComponentInChildren<UILabel>();
			if(label != null) {
				label.color = color;
			}
		}
	}

	/// <summary>
	/// Gets or sets the index of the selected.
	/// </summary>
	/// <value>The index of the selected toggle.</value>
	public int SelectedIndex {
		get {
			return _selectedIndex;
		}
		set {
			// An index at or past the child count keeps the old selection, but the toggles and
			// colours are still reset.
			if (_selectedIndex != value && value < _children.Count)
			{
				_selectedIndex = value;
			}
			ResetSelected();
		}
	}

	UIToggle GetToggle(Transform trans) {
		GameObject obj = trans.gameObject;
		return obj.GetComponent<UIToggle>();
	}

	/// <summary>
	/// Throws if there are no children, since the selected index is used without a bounds check.
	/// </summary>
	void ResetSelected() {
		for(int i = 0; i < _children.Count; i++) {
			UIToggle childToggle = GetToggle(_children[i]);
			childToggle.Set(false);
			SetButtonLabelColor(i, normalColor);
		}
		UIToggle curChoosedToggle = GetToggle(_children[_selectedIndex]);
		SetButtonLabelColor(_selectedIndex, selectedColor);
		curChoosedToggle.Set(true);
		_currentNomalColor = normalColor;
		_currentSelectedColor = selectedColor;
    }

	/// <summary>
	/// Only active items are returned to the pool, so an item already hidden is not pushed twice.
	/// </summary>
	void Clear() {
		for(int i = 0; i < _children.Count; i++) {
			UIToggle toggle = GetToggle(_children[i]);
			if(NGUITools.GetActive(toggle)){
				NGUITools.SetActive(toggle.gameObject, false);
				pools.Push(toggle.gameObject);
			}
		}
		_children.Clear();
    }

    public void Dispose()
    {
        onChange.Clear();
        _children.Clear();
        pools.Clear();
        toggleItemPrefab = null;
        _currentPrefab = null;
    }

	// Update is called once per frame
	void Update () {
		if (toggleItemPrefab == null)
			return;
		// Rebuilds whenever count, either colour or the prefab changes; with ExecuteInEditMode
		// this also runs in the editor.
		if(count != _currentCount
			|| _currentNomalColor != normalColor
			|| _currentSelectedColor != selectedColor
			|| _currentPrefab != toggleItemPrefab) {
			ReCreate();
		}
	}
}
