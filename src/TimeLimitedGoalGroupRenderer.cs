/*
 * Fills a grid with one goal row per entry from GetData, then on the next Update repositions the
 * grid and, after a short delay, resets the scroll view.
 */
using UnityEngine;
using System.Collections.Generic;

public class TimeLimitedGoalGroupRenderer : MonoBehaviour
{
	public TimeLimitedGoalItemRenderer itemPrefabl;
	public UIGrid grid;
	public UIScrollView scroll;
	private bool _isDrity;
	private bool _isDestroy;
	private List<TimeLimitedGoalItemRenderer> items = new List<TimeLimitedGoalItemRenderer> ();
	
	public void Refresh ()
	{
		UpdateUI ();
	}

	
	private void UpdateUI ()
	{
		List<TimeLimitedGoalUIData> datas = GetData ();

		for (int i = 0; i < datas.Count; i++) {
			TimeLimitedGoalItemRenderer item = GetItem ();
			item.SetData (datas [i]);
		}
		_isDrity = true;
	}

	private List<TimeLimitedGoalUIData> GetData ()
	{
		return null;
	}

	private TimeLimitedGoalItemRenderer GetItem ()
	{
		GameObject go = Utils.DuplicateGOB (itemPrefabl.gameObject, grid.transform, true);
		go.SetActive (true);
		TimeLimitedGoalItemRenderer item = go.GetComponent<TimeLimitedGoalItemRenderer> ();
		items.Add (item);
		return item;
	}

	void OnDestroy ()
	{
		_isDestroy = true;
	}

	private void Update ()
	{
		if (_isDestroy) {
			return;
		}
		//如果现在任务列表有改变，我们需要进行重新排序
		if (_isDrity) {
			_isDrity = false;
			grid.repositionNow = true;
			// The reset waits for the grid reposition; the callback checks _isDestroy because it
			// can run after this object is destroyed.
			Utils.ExecuteInSecs (0.01f, () => {
				//if is destroy or close,return
				if (_isDestroy) {
					return;
				}
				//解决乱序问题。
				scroll.ResetPosition ();
			});
		}
	}
}
