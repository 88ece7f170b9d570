/*
 * Builds and keeps up to date a dialog for a time-limited score event: a row of reward chests
 * placed along a progress bar, a list of current goal rows and a list of target score groups.
 * OnOpen builds everything through UpdateUI and then subscribes to the payload's reward and score
 * events and to the per-second tick; OnClose unsubscribes and disposes every spawned item.
 * Building marks the layout dirty, and Update later repositions both tables and resets both scroll
 * views. Clicking a goal row scrolls the target list to the group of the same Type, measured
 * against panelZeroPoint, which is recorded after that reset.
 */
using UnityEngine;
using System.Collections.Generic;
using UI;

public class TimeLimitedGoalDlg : UI.Dialog
{
	public UIProgressBar progressBar;
	public UILabel progressValue;
	public NormalChestItem itemPrefab;
	public TimeLimitedGoalItemRenderer itemRenderer;
	public TimeLimitedGoalItemRenderer itemGroupRenderer;
	public TimeLimitedGoalScoreTargetGroupContainer targetGroupRendererPrefab;
	public UITable currentTable;
	public UITable targetTable;
	public UIViewport m_Viewport;
	public UIScrollView targetScroll;
	public UIScrollView currentScroll;
	private List<NormalChestItem> _chests = new List<NormalChestItem>();
	private List<TimeLimitedGoalItemRenderer> _items = new List<TimeLimitedGoalItemRenderer>();
	/// <summary>
	/// _isDrity asks Update for a full relayout of both tables and scroll views; _currentIsDirty
	/// asks only for the current table to be repositioned after a group row opens or closes.
	/// </summary>
	private bool _isDrity;
	private bool _currentIsDirty;
	/// <summary>
	/// Set in OnDestroy so Update and its deferred callback stop touching scroll views that are
	/// gone.
	/// </summary>
	private bool _isDestroy;
	public UILabel remainTime;
	public UILabel currentMaxScore;
	public UILabel currentScore;
	public GameObject chestContainer;
	/// <summary>
	/// Local y of the first target group relative to the target scroll view, taken once the layout
	/// has settled; OnItemClick computes scroll targets from it.
	/// </summary>
	public float panelZeroPoint = 0;
	public Vector3 panelTrans = Vector3.zero;

	/// <summary>
	/// Every target group container spawned by GetTargetItem; OnItemClick searches it by Type and
	/// Clear disposes it.
	/// </summary>
	private List<TimeLimitedGoalScoreTargetGroupContainer> _targets = new List<TimeLimitedGoalScoreTargetGroupContainer>();

	void OnDestroy ()
	{
		_isDestroy = true;
	}

	/// <summary>
	/// RefreshTime runs last and may close the dialog at once if the event has already ended;
	/// _isDrity is set after all content exists so the next Update lays out the finished tables.
	/// </summary>
	private void UpdateUI ()
	{
		CreateReward ();
		CreateTargets ();
		CreateCurrent ();
		RefreshScore ();
		RefreshTime ();

		_isDrity = true;
	}

	/// <summary>
	/// Pairs each current score group with history groups of the same Type. Example: current types
	/// A and B, history types B and C: A gets a container with no history, B gets one with both,
	/// and C, never added to found, gets a history-only container on which SetData is not called.
	/// </summary>
	private void CreateTargets ()
	{
		List<TimeLimitedGoalScoreGroupData> scores = TimeLimitedGoalPayload.Instance.GetTargetScoreData ();

		List<TimeLimitedGoalScoreGroupData> datas = TimeLimitedGoalPayload.Instance.GetPreTargetScoreData ();
		
		List<TimeLimitedGoalScoreGroupData> found = new List<TimeLimitedGoalScoreGroupData> ();

		for (int i = 0; i < scores.Count; i++) {
			TimeLimitedGoalScoreGroupData data = scores [i];
			TimeLimitedGoalScoreTargetGroupContainer item = GetTargetItem (targetTable.gameObject);
			item.OnItemReady = OnTargetItemReady;
			item.SetData (data);
			item.SetTitle (data.Title);
			// The history entry of the same Type, wherever it sits in the history list.
			if (datas != null) {
				
				for (int j = 0; j < datas.Count; j++) {
					if (datas[j].Type == data.Type) {
						item.SetHistoryData (datas [j]);
						found.Add(datas[j]);
					}
				}
			}
			item.UpdateUI ();
		}

		// The second pass gives each history entry that matched no current group a container of
		// its own.
		if (datas != null && found.Count != datas.Count) {
			for(int i = 0;i<datas.Count;i++) {
				if(!found.Contains(datas[i])) {
					TimeLimitedGoalScoreTargetGroupContainer item = GetTargetItem (targetTable.gameObject);
					item.OnItemReady = OnTargetItemReady;
					item.SetTitle (datas [i].Title);
					item.SetHistoryData (datas [i]);
					item.UpdateUI();
				}
			}
		}
	}

	/// <summary>
	/// Showing any chest's manifest hides the effects on every chest; hiding it resets them.
	/// </summary>
	void onShowManifestHandler (bool isShow)
	{
		for (int i = 0; i < _chests.Count; i++) {
			if (isShow) {
				_chests [i].HideEffect ();
			} else {
				_chests [i].ResetEffect ();
			}
		}
	}

	void OnTargetItemReady ()
	{

	}

	/// <summary>
	/// Takes the first target container whose Type matches the clicked row and springs the target
	/// scroll view so that container sits at a fixed offset from the first group's rest position,
	/// keeping x. Nothing happens when no container has that Type.
	/// </summary>
	void OnItemClick (long type)
	{
		TimeLimitedGoalScoreTargetGroupContainer item = null;
		for (int i = 0; i < _targets.Count; i++) {
			if (_targets [i].Type == type) {
				item = _targets [i];
				break;
			}
		}

		if (item != null) {
			panelTrans.x = targetScroll.gameObject.transform.localPosition.x;
			// Example: with panelZeroPoint 0 and the item at local y -400, the target y is 0 + 400
			// - 175 = 225.
			panelTrans.y = panelZeroPoint -  item.transform.localPosition.y -175;
			SpringPanel.Begin(targetScroll.gameObject,panelTrans , 13f);
		}
	}

	/// <summary>
	/// Moves the scroll panel so t lands on the chosen point between clip corners 0 and 2 (0.5 is
	/// their midpoint), shifts clipOffset by the same amount so the visible region follows the
	/// content, then moves by the constraint offset that keeps the content inside its bounds, plus
	/// offsetY.
	/// </summary>
	public void FocusChild (Transform t, UIScrollView scorllView, float offsetScale = 0.5f, float offsetY = 0)
	{
		Vector3[] corners = scorllView.panel.worldCorners;
		Vector3 ViewportCenter = (corners [2] + corners [0]) * offsetScale; //其实找到Panel中间

		Vector3 objWorldPostion = scorllView.panel.transform.InverseTransformPoint (t.position);//t的世界位置 转化为  panel的局部位置

		Vector3 viewportWorldPosition = scorllView.panel.transform.InverseTransformPoint (ViewportCenter);//panel所在的局部  （0，0）是Panel的中心点

		Vector3 offest = objWorldPostion - viewportWorldPosition;//求偏移量   也就是说  相对于'所在panel的（0，0）相对坐标系' t的相对位置 相对 所在panel相对中心  相对坐标系' （0，0）的位置的

		scorllView.panel.transform.localPosition = scorllView.panel.transform.localPosition - offest;//调整Panel的偏移  与上面的对应 两者之差为偏移值 所以使用减法

		Vector4 clipOffset = scorllView.panel.clipOffset;

		clipOffset.x += offest.x;
		clipOffset.y += offest.y;

		scorllView.panel.clipOffset = clipOffset;//调整 Panel的裁剪偏移 保证Clip的中心与 Panel保持一致

		Bounds bounds = scorllView.bounds;

		Vector3 constraint = scorllView.panel.CalculateConstrainOffset (bounds.min, bounds.max);
		constraint.y += offsetY;

		scorllView.MoveRelative (constraint);
	}

	/// <summary>
	/// Clones the target group prefab under parent and records it in _targets for lookup by Type
	/// and later disposal.
	/// </summary>
	private TimeLimitedGoalScoreTargetGroupContainer GetTargetItem (GameObject parent)
	{
		GameObject go = NGUITools.AddChild (parent, targetGroupRendererPrefab.gameObject);
		go.SetActive (true);
		TimeLimitedGoalScoreTargetGroupContainer item = go.GetComponent<TimeLimitedGoalScoreTargetGroupContainer> (); 
		_targets.Add (item);
		return item;
	}

	/// <summary>
	/// One row per payload entry; group entries use the expandable group prefab, and any open or
	/// close of a group marks the current table for repositioning.
	/// </summary>
	private void CreateCurrent ()
	{
		List<TimeLimitedGoalUIData> datas = TimeLimitedGoalPayload.Instance.GetData ();

		for (int i = 0; i < datas.Count; i++) {
			TimeLimitedGoalUIData data = datas [i];
			TimeLimitedGoalItemRenderer item = GetItem (data.IsGroup);
			item.OnViewChanged = OnViewChangeHandler;
			item.SetData (data);
		}
	}

	private void OnViewChangeHandler ()
	{
		_currentIsDirty = true;
	}

	/// <summary>
	/// Every row, group or single, reports clicks to OnItemClick, so clicking it scrolls the target
	/// list.
	/// </summary>
	private TimeLimitedGoalItemRenderer GetItem (bool isGroup)
	{
		GameObject go = itemRenderer.gameObject;
		if (isGroup) {
			go = itemGroupRenderer.gameObject;
		}
		GameObject ngo = NGUITools.AddChild (currentTable.gameObject, go);
		ngo.SetActive (true);
		TimeLimitedGoalItemRenderer item = ngo.GetComponent<TimeLimitedGoalItemRenderer> ();
		item.OnItemClick = OnItemClick;
		_items.Add (item);
		return item;
	}

	void Update ()
	{
		if (_isDestroy) {
			return;
		}
		//如果现在任务列表有改变，我们需要进行重新排序
		if (_isDrity) {
			// This branch is checked first, so when both flags are set the current-only
			// repositioning waits for a later frame.
			_isDrity = false;
			currentTable.repositionNow = true;
			targetTable.repositionNow = true;

			//由于currentTable，和targetTable都依赖刷新，我们必须让其在下一个Update中执行reset才是安全。
			Utils.ExecuteInSecs (0.001f, () => {
				//if is destroy or close,return
				if (_isDestroy) {
					return;
				}

				//解决乱序问题。
				currentScroll.ResetPosition ();
				targetScroll.ResetPosition ();
				if (_targets != null && _targets.Count > 0) {
					// Read after ResetPosition so it is the first group's offset from the scroll
					// view at rest.
					panelZeroPoint = _targets[0].transform.localPosition.y - targetScroll.transform.localPosition.y;
				}
			});
		} else if (_currentIsDirty) {
			currentTable.repositionNow = true;
			_currentIsDirty = false;
		}
	}

	/// <summary>
	/// Each subscription here has its matching removal in RemoveEventHandler, called from OnClose.
	/// </summary>
	void AddEventHandler ()
	{
		Oscillator.Instance.secondEvent += Process;
		TimeLimitedGoalPayload.Instance.OnRewardsChanged += RefreshRewards;
		TimeLimitedGoalPayload.Instance.OnScoreChanged += OnScoreChanged;
	}

	private void OnScoreChanged (long score)
	{
		RefreshScore ();
	}

	void RemoveEventHandler ()
	{
		Oscillator.Instance.secondEvent -= Process;
		TimeLimitedGoalPayload.Instance.OnRewardsChanged -= RefreshRewards;
		TimeLimitedGoalPayload.Instance.OnScoreChanged -= OnScoreChanged;
	}

	public override void OnShow (UIControler.UIParameter orgParam)
	{
		base.OnShow (orgParam);
	}

	void Process (int time)
	{
		RefreshTime ();
	}

	/// <summary>
	/// Reapplies chest states and bar progress to the chests CreateReward built, matching payload
	/// chests to _chests by index, so the payload list must keep the same order and no extra
	/// entries. Chest positions are not recomputed.
	/// </summary>
	void RefreshRewards ()
	{
		List<TimeLimitGoalMainInfo> chests = TimeLimitedGoalPayload.Instance.GetChests();
		int count = chests.Count;
		long maxScore = TimeLimitedGoalPayload.Instance.MaxScore;
		float chestRatio = 0;

		int foundCount = 0;
		float percentage = 0;
		long lastTargetScore = 0;

		for(int i = 0;i<count;i++) {
			TimeLimitGoalMainInfo chestInfo = chests[i];
			NormalChestItem chest = _chests [i];
			bool hasClaim = TimeLimitedGoalPayload.Instance.HasClaim (chestInfo.internalId);
			chest.SetData (chestInfo.GetReward ());
			chest.SetTarget (chestInfo.Score);
			chest.Index = i;
			chest.RewardIndex = (int)chestInfo.internalId;
			
			if (maxScore < chestInfo.Score) {
				chest.ShowLock ();
				if(percentage == 0) {
					percentage = (maxScore - lastTargetScore) * 1.0f / (chestInfo.Score - lastTargetScore);
				}
			} else {
				
				if (hasClaim) {
					chest.ShowClaim ();
				} else {
					chest.ShowFinish ();
				}
				lastTargetScore = chestInfo.Score;
				foundCount ++;
			}
			
			chestRatio = (i + 1) * 1.0f / count;
		}
		float totalProgress = foundCount * 1.0f / count + percentage * (1.0f / count);
		progressBar.value = totalProgress;
	}

	void RefreshScore ()
	{
		currentMaxScore.text = Utils.XLAT ("id_points_number", 0,TimeLimitedGoalPayload.Instance.MaxScore);
		currentScore.text = Utils.XLAT ("event_limits_raise_points_name", 0,TimeLimitedGoalPayload.Instance.CurrentScore);
	}

	/// <summary>
	/// Runs once on open and then once per second through Process; at zero or less remaining it
	/// closes the dialog instead of showing the time.
	/// </summary>
	void RefreshTime ()
	{
		long remainSeconds = TimeLimitedGoalPayload.Instance.RemainTime;
		if (remainSeconds <= 0) {
			UI.UIManager.inst.CloseDlg ();
			return;
		}
		string dayAndTime = Utils.XLAT ("event_begins_in_status", 0,Utils.FormatTime (remainSeconds, true, true, true));
		remainTime.text = dayAndTime;
	}

	/// <summary>
	/// Spawns one chest per payload entry and spreads them along the bar's foreground: chest i sits
	/// at (i+1)/count of its width past its local x, so three chests on a width of 300 land at
	/// +100, +200 and +300, the last at the far end.
	/// </summary>
	void CreateReward ()
	{
		List<TimeLimitGoalMainInfo> chests = TimeLimitedGoalPayload.Instance.GetChests();
		int count = chests.Count;
		long maxScore = TimeLimitedGoalPayload.Instance.MaxScore;
		Vector3 fPos = progressBar.foregroundWidget.transform.localPosition;
		int fWidth = progressBar.foregroundWidget.width;
		float chestRatio = 0;

		int foundCount = 0;
		float percentage = 0;
		long lastTargetScore = 0;
		for(int i = 0;i<count;i++) {
			TimeLimitGoalMainInfo chestInfo = chests[i];
			NormalChestItem chest = GetChestItem ();
			chest.onClaimHandler = OnClaimaHandler;
			chest.Title = Utils.XLAT("event_limits_points_chest");
			chest.onShowManifestHandler = onShowManifestHandler;
			bool hasClaim = TimeLimitedGoalPayload.Instance.HasClaim (chestInfo.internalId);
			chest.SetData (chestInfo.GetReward ());
			chest.SetTarget (chestInfo.Score);
			chest.Index = i;
			chest.RewardIndex = (int)chestInfo.internalId;
			
			// Chests above the best score are locked; the first of them sets percentage to how far
			// the best score has come from the last reached target toward its own.
			if (maxScore < chestInfo.Score) {
				chest.ShowLock ();
				if(percentage == 0) {
					percentage = (maxScore - lastTargetScore) * 1.0f / (chestInfo.Score - lastTargetScore);
				}
			} else {
				
				if (hasClaim) {
					chest.ShowClaim ();
				} else {
					chest.ShowFinish ();
				}
				lastTargetScore = chestInfo.Score;
				foundCount ++;
			}
			
			chestRatio = (i + 1) * 1.0f / count;
			
			float xPosition = fPos.x + fWidth * chestRatio;
			
			Vector3 pos = Vector3.zero;
			pos.x = xPosition;
			pos.y = chest.transform.localPosition.y;
			pos.z = chest.transform.localPosition.z;
			chest.gameObject.transform.localPosition = pos;
		}
		// Example: targets 100, 200, 300 and MaxScore 150: the first chest is reached, the second
		// gives percentage (150-100)/(200-100) = 0.5, so the bar shows 1/3 + 0.5/3 = 0.5.
		float totalProgress = foundCount * 1.0f / count + percentage * (1.0f / count);
		progressBar.value = totalProgress;
	}

	public void OnGotoClick ()
	{
		UI.UIManager.inst.CloseDlg ();
		TimeLimitedGoalPayload.Instance.OnGotoHandler (null);

	}

	/// <summary>
	/// Only the reward index reaches the payload; the chest's id argument is not used.
	/// </summary>
	void OnClaimaHandler (int id,int rewardIndex)
	{
		TimeLimitedGoalPayload.Instance.Claim (rewardIndex);
	}

	void OnManifesetChestShow (bool isShow = false)
	{

	}

	NormalChestItem GetChestItem ()
	{
		GameObject go = NGUITools.AddChild (chestContainer.gameObject, itemPrefab.gameObject);
		go.SetActive (true);
		NormalChestItem item = go.GetComponent<NormalChestItem> ();
		_chests.Add (item);
		return item;
	}

	/// <summary>
	/// Content is built before the event subscriptions start, then the viewport is pointed at the
	/// UI camera.
	/// </summary>
	public override void OnOpen (UIControler.UIParameter orgParam = null)
	{
		base.OnOpen (orgParam);
		UpdateUI ();
		AddEventHandler ();
		m_Viewport.sourceCamera = UIManager.inst.ui2DCamera;
	}

	public override void OnClose (UIControler.UIParameter orgParam = null)
	{
		base.OnClose (orgParam);
		RemoveEventHandler ();
		Clear ();
	}

	/// <summary>
	/// Disposes every spawned target, chest and row that still exists, then empties all three
	/// lists.
	/// </summary>
	void Clear ()
	{
		for (int i = 0; i < _targets.Count; i++) {
			if (_targets [i] != null) {
				_targets [i].Dispose ();
			}
		}
		_targets.Clear ();

		for (int i = 0; i < _chests.Count; i++) {
			if (_chests [i] != null) {
				_chests [i].Dispose ();
			}
		}
		_chests.Clear ();

		for (int i = 0; i < _items.Count; i++) {
			if (_items [i] != null) {
				_items [i].Dispose ();
			}
		}
		_items.Clear ();
	}
}
