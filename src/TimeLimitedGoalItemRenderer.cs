/*
 * Renders one goal row: name, score, icon, quality background and an optional max-score effect. A
 * parent entry also spawns one child row per child into its own table, repositions that table on a
 * later Update, and expands or collapses on click, telling its owner through OnViewChanged; a leaf
 * forwards its Type through OnItemClick.
 */
using UnityEngine;
using System.Collections.Generic;

public class TimeLimitedGoalItemRenderer : MonoBehaviour
{
	public UILabel itemName;
	public UITexture backgroud;
	public UISprite spriteIcon;
	public GameObject downArrow;
	public GameObject normalArrow;
	public GameObject maxScoreEffect;
	public Icon icon;
	public UILabel score;
	public System.Action<long> OnItemClick;
	public System.Action OnViewChanged;

	private TimeLimitedGoalUIData _data;
	public TimeLimitedGoalItemRenderer itemTemplate;
	public UITable currentTable;
	public GameObject subContent;
	private bool _isOpen;
	private bool _isDirty;
	private List<TimeLimitedGoalItemRenderer> items = new List<TimeLimitedGoalItemRenderer> ();

	public void SetData (TimeLimitedGoalUIData data)
	{
		_data = data;
		UpdateUI ();
	}

	private void UpdateUI ()
	{
		if (_data.IsParent) {
			itemName.text = _data.GetFulllNameWithCount ();
		} else {
			itemName.text = _data.GetFulllName ();
		}

		score.text = _data.GetScore ();
		if (icon != null && !string.IsNullOrEmpty (_data.ImagePath)) {
			icon.FeedData (_data.GetIconData ());
		}
		if (spriteIcon != null) {
			spriteIcon.gameObject.SetActive (false);
			if (!string.IsNullOrEmpty (_data.SpriteName)) {
				spriteIcon.gameObject.SetActive (true);
				spriteIcon.spriteName = _data.SpriteName;
			}
		}
		
		// Hidden first so a row without a max score ends with the effect off.
		if (maxScoreEffect != null) {
			Utils.SetActive (maxScoreEffect, false);
			PlayEffect (maxScoreEffect);
		}
		
		CreateItems ();
		if (backgroud != null) {
			BuilderFactory.Instance.Build (backgroud, _data.QualityImagePath, null);
		}
	}


	/// <summary>
	/// Disposes child rows recursively and drops both callbacks so a disposed row no longer calls
	/// its owner.
	/// </summary>
	public void Dispose ()
	{
		for (int i = 0; i < items.Count; i++) {
			if (items [i] != null) {
				items [i].Dispose ();
			}
		}
		items.Clear ();
		if (icon != null) {
			icon.Dispose ();
		}
		OnItemClick = null;
		OnViewChanged = null;
		if (backgroud != null) {
			BuilderFactory.Instance.Release (backgroud);
		}
	}
	
	// 创建列表
	private void CreateItems ()
	{
		// Rows from an earlier SetData go first, so a redraw does not add them twice.
		for (int i = 0; i < items.Count; i++) {
			// Each old row is disposed and its GameObject destroyed, not just dropped from the
			// list.
			items [i].Dispose ();
			NGUITools.Destroy (items [i].gameObject);
		}
		items.Clear ();
		if (_data.IsParent) {
			for (int i = 0; i < _data.ChildrenCount; i++) {
				TimeLimitedGoalUIData data = _data.Children [i];
				TimeLimitedGoalItemRenderer item = GetItem ();
				item.SetData (data);
			}
			_isDirty = true;
		}
	}

	private TimeLimitedGoalItemRenderer GetItem ()
	{
		GameObject go = NGUITools.AddChild (currentTable.gameObject, itemTemplate.gameObject);
		go.SetActive (true);
		TimeLimitedGoalItemRenderer item = go.GetComponent<TimeLimitedGoalItemRenderer> ();
		item.OnItemClick = OnSubItemClick;
		items.Add (item);
		return item;
	}

	/// <summary>
	/// A click on any child reports this parent's Type, not the child's.
	/// </summary>
	public void OnSubItemClick (long type)
	{
		if (OnItemClick != null) {
			OnItemClick (_data.Type);
		}
	}

	private void PlayEffect (GameObject go)
	{
		if (_data.IsMaxScore) {
			Utils.SetActive (maxScoreEffect, _data.IsMaxScore);
			// Plays every particle system under the effect's parent, so systems beside the effect
			// play too.
			ParticleSystem[] pas = go.transform.parent.gameObject.GetComponentsInChildren<ParticleSystem> ();
			foreach (ParticleSystem ps in pas) {
				ps.Play ();
			}
		}
	}

	void Update ()
	{
		//如果现在任务列表有改变，我们需要进行重新排序
		if (_isDirty && currentTable != null && currentTable.gameObject.activeSelf) {
			currentTable.repositionNow = true;
			_isDirty = false;
		}
	}

	public void OnCurrentClick ()
	{
		if (_data.IsParent) {
			_isOpen = !_isOpen;
			Utils.SetActive (normalArrow, !_isOpen);
			Utils.SetActive (downArrow, _isOpen);
			Utils.SetActive (subContent, _isOpen);
			if (OnViewChanged != null) {
				OnViewChanged ();
			}
		} else {
			if (OnItemClick != null) {
				OnItemClick (_data.Type);
			}
		}
	}
}
