/*
 * Shows the daily-activity progress: a bar filled by current points against the configured
 * maximum, a countdown to the next 86400-second boundary of the server timestamp, a sorted list of
 * activity rows and, along the bar, a score label, border and chest for each reward tier. OnShow
 * subscribes to the point, data and per-second events and builds everything through UpdateUI.
 * Clear destroys what was built and unsubscribes, so every subscription needs a Clear before the
 * next one. When the countdown reaches zero the dialog reloads activity data and rebuilds itself.
 * Rows and chests call back into OnRewardListShow and OnRewardListClose to hide chest effects
 * while one of their popups is open and to restore them afterwards.
 */
using DB;
using System;
using System.Collections.Generic;
using UI;
using UnityEngine;

/// <summary>
/// Popup for the daily-activity screen. Activity rows, point labels, borders and chests are built
/// on each show, and destroyed on hide and before the daily reset builds them again.
/// </summary>
public class DailyActivesDlg : Popup
{
    public UIProgressBar progressBar;
    public DailyActivyChest chestPrefab;
    public DailyActivyItem activyItemPrefab;
    public UISprite borderPrefab;
    public GameObject progressBarContainer;
    public UILabel pointLabelPrefab;
    public UILabel title;
    public UILabel currentPoint;
    public UIScrollView scrollView;
    public UIGrid grid;
    /// <summary>
    /// Seconds left in the countdown. UpdateUI sets it from the server timestamp, and after that it
    /// is decremented once per second event rather than read again.
    /// </summary>
    private int remainTimeValue = 0;
    public UILabel remainTime;
    /// <summary>
    /// Upper bound for the current-point label's local x in UpdateUI.
    /// </summary>
    private const float MAX_X = 1881f;
    /// <summary>
    /// Objects built and owned by this dialog. Clear destroys every entry and empties these lists,
    /// so no stale entry survives a rebuild.
    /// </summary>
    private List<DailyActivyChest> chests = new List<DailyActivyChest>();
    private List<DailyActivyItem> items = new List<DailyActivyItem>();
    private List<GameObject> marks = new List<GameObject>();

    public void OnCloseHandler()
    {
        UIManager.inst.ClosePopup(ID);
    }

    //打开弹框的回调用它来通知下面的宝箱隐藏特效
    public void OnRewardListShow()
    {
        for (var i = 0; i < chests.Count; i++)
        {
            chests[i].HideChestEffect();
        }
    }

    //关闭弹框的回调用它通知下面的宝箱显示特效
    public void OnRewardListClose()
    {
        // ShowChestEffect brings each chest back to the effect state recorded by its last SetData,
        // so locked or opened chests stay without an effect.
        for (var i = 0; i < chests.Count; i++)
        {
            chests[i].ShowChestEffect();
        }
    }

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        // Clear in OnHide undoes this subscription. C# delegates accept the same handler twice, so
        // a second show without a hide would deliver every event twice.
        AddEventHandler();
        UpdateUI();
    }

    public override void OnHide(UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);
        Clear();
    }

    private void UpdateUI()
    {
        title.text = I2.Loc.ScriptLocalization.Get("tavern_daily_activity_title", true);

        //更新进度
        float ratio = DBManager.inst.DB_DailyActives.CurrentPoint * 1f / ConfigManager.inst.DB_DailyActivies.MaxPoint;
        // For example, 30 of 120 points gives 0.25, and the label is then moved to the
        // foreground's local x plus a quarter of its width.
        progressBar.value = ratio;//设置进度
        currentPoint.text = DBManager.inst.DB_DailyActives.CurrentPoint.ToString();
        Vector3 pos = currentPoint.transform.localPosition;
        pos.x = progressBar.foregroundWidget.transform.localPosition.x + progressBar.foregroundWidget.width * ratio;
        // Caps the label x at MAX_X. A computed 1950, for example, becomes 1881.
        if (pos.x > MAX_X)//限制不可以超过界限
        {
            pos.x = MAX_X;
        }
        currentPoint.transform.localPosition = pos;

        //time
        remainTimeValue = 24 * 60 * 60 - NetServerTime.inst.ServerTimestamp % (24 * 60 * 60);
        // The value is 86400 minus the timestamp's offset into its current 86400-second block. An
        // offset of 3600 gives 82800, which FormatTime displays.
        remainTime.text = Utils.FormatTime(remainTimeValue);

        //创建活动和奖励
        CreateAcity();
        CreateReward();
    }

    /// <summary>
    /// Calls each row's and chest's own Clear before destroying its GameObject, then destroys the
    /// score labels and borders held in marks, and unsubscribes last. This returns the dialog to
    /// its unbuilt state for both OnHide and GetDataCallBack.
    /// </summary>
    void Clear()
    {
        for (var i = 0; i < items.Count; i++)
        {
            items[i].Clear();
            NGUITools.Destroy(items[i].gameObject);
        }
        items.Clear();

        for (var i = 0; i < chests.Count; i++)
        {
            chests[i].Clear();
            NGUITools.Destroy(chests[i].gameObject);
        }
        chests.Clear();

        for (var i = 0; i < marks.Count; i++)
        {
            NGUITools.Destroy(marks[i]);
        }
        marks.Clear();

        RemoveEventHandler();
    }

    /// <summary>
    /// Each call must be paired with RemoveEventHandler, which Clear performs.
    /// </summary>
    void AddEventHandler()
    {
        DBManager.inst.DB_DailyActives.onDataSetChanged += OnDataChange;
        DBManager.inst.DB_DailyActives.onPointChanged += OnPointChange;
        Oscillator.Instance.secondEvent += OnSecondEventHandler;
    }

    public void OnHelpBtClick()
    {
        UIManager.inst.OpenPopup("HelpPopup", new HelpPopup.Parameter { id = "help_dragon_skill" });
    }

    /// <summary>
    /// Ticks the countdown once per Oscillator second. The time argument is not used.
    /// </summary>
    void OnSecondEventHandler(int time)
    {
        remainTimeValue--;
        // At zero the handlers are removed before the reload starts, so no ticks or data events
        // arrive while it is pending. GetDataCallBack subscribes again after rebuilding.
        if (remainTimeValue <= 0)
        {
            remainTimeValue = 0;
            RemoveEventHandler();
            GetNewData();
        }
        remainTime.text = Utils.FormatTime(remainTimeValue);
    }

    void GetNewData()
    {
        ActivityManager.Intance.LoadTimeLimitActivityData(GetDataCallBack);
    }

    void GetDataCallBack()
    {
        // A dialog closed while the reload was pending stays as OnHide left it.
        if (this == null)
            return;
        // Unity reports a destroyed component as equal to null. Clear then unsubscribes and
        // destroys the old rows and chests, so the AddEventHandler that follows leaves exactly one
        // subscription of each handler.
        Clear();
        AddEventHandler();
        UpdateUI();
    }

    void OnPointChange()
    {
        // Each chest reads its tier from config again and re-evaluates locked, opened or available
        // against the new point total.
        for (var i = 0; i < chests.Count; i++)
        {
            chests[i].Refresh();
        }

        //进度条
        float ratio = DBManager.inst.DB_DailyActives.CurrentPoint * 1f / ConfigManager.inst.DB_DailyActivies.MaxPoint;
        progressBar.value = ratio;//设置进度
        currentPoint.text = DBManager.inst.DB_DailyActives.CurrentPoint.ToString();
        Vector3 pos = currentPoint.transform.localPosition;
        pos.x = progressBar.foregroundWidget.transform.localPosition.x + progressBar.foregroundWidget.width * ratio;
        currentPoint.transform.localPosition = pos;

        // The label is recomputed here from the server timestamp, but remainTimeValue is left
        // alone, so the next second tick overwrites the label with the decremented countdown.
        int time = (24 * 60 * 60) - NetServerTime.inst.ServerTimestamp % (24 * 60 * 60);
        remainTime.text = Utils.FormatTime(time);
    }

    void OnDataChange()
    {
        // Re-sorts the activities and rebinds the existing rows by position, so a row may now show
        // a different activity. No rows are created or destroyed.
        List<DailyActivyInfo> datas = GetData();
        for (var i = 0; i < datas.Count; i++)
        {
            var data = datas[i];
            var item = items[i];
            item.SetData(data);
        }
    }

    void RemoveEventHandler()
    {
        DBManager.inst.DB_DailyActives.onDataSetChanged -= OnDataChange;
        DBManager.inst.DB_DailyActives.onPointChanged -= OnPointChange;
        // Instance is only touched when Oscillator.IsAvailable reports that it exists. The two DB
        // handlers are removed unconditionally.
        if (Oscillator.IsAvailable)
        {
            Oscillator.Instance.secondEvent -= OnSecondEventHandler;
        }
    }

    /// <summary>
    /// 创建活动
    /// </summary>
    void CreateAcity()
    {
        // Rows are created under the grid in GetData's display order. The grid then lays them out
        // and the scroll view returns to its start.
        List<DailyActivyInfo> datas = GetData();

        for (var i = 0; i < datas.Count; i++)
        {
            var data = datas[i];
            var go = NGUITools.AddChild(grid.gameObject, activyItemPrefab.gameObject);
            var item = go.GetComponent<DailyActivyItem>();
            // Row callbacks go to the dialog, so opening a row's detail popup hides all chest
            // effects and closing it restores them.
            item.onHideBoxEffect = OnRewardListShow;
            item.onShowBoxEffect = OnRewardListClose;

            NGUITools.SetActive(go, true);
            item.SetData(data);
            items.Add(item);
        }
        grid.repositionNow = true;
        grid.Reposition();
        scrollView.ResetPosition();
    }

    /// <summary>
    /// DesignResolution found among the children, looked up on first use by GetScale.
    /// </summary>
    DesignResolution _resolution = null;

    /// <summary>
    /// 创建奖励
    /// </summary>
    void CreateReward()
    {
        // Each tier is placed by its own Ratio, not by RequrieScore. The last tier in the list is
        // created without a border.
        var rewards = ConfigManager.inst.DB_DailyActivies.GetTotalRewardList();
        int max = rewards[rewards.Count - 1].RequrieScore;
        int width = progressBar.foregroundWidget.width;
        Vector3 orgin = progressBar.foregroundWidget.transform.localPosition;

        for (var i = 0; i < rewards.Count; i++)
        {
            CreateRewardUI(rewards[i], orgin, width, i != (rewards.Count - 1));
        }
    }

    void CreateRewardUI(DailyActiveRewardInfo data, Vector3 orgin, int width, bool needBorder = true)
    {
        // For example, Ratio 0.5 on a 1000-wide foreground at local x -500 gives x 0.
        float x = orgin.x + width * data.Ratio;
        //创建Label
        var go = NGUITools.AddChild(progressBarContainer, pointLabelPrefab.gameObject);
        var label = go.GetComponent<UILabel>();
        label.text = data.RequrieScore.ToString();
        NGUITools.SetActive(go, true);
        marks.Add(go);
        // The label, border and chest share the tier's x but keep their prefab's y, so they stack
        // at the same point along the bar.
        go.transform.localPosition = new Vector3(x, pointLabelPrefab.transform.localPosition.y);

        //创建边界
        if (needBorder)
        {
            go = NGUITools.AddChild(progressBarContainer, borderPrefab.gameObject);
            NGUITools.SetActive(go, true);
            marks.Add(go);
            go.transform.localPosition = new Vector3(x, borderPrefab.transform.localPosition.y);
        }
        //创建宝箱
        go = NGUITools.AddChild(progressBarContainer, chestPrefab.gameObject);
        NGUITools.SetActive(go, true);
        var chest = go.GetComponent<DailyActivyChest>();
        chest.onCloseHandler = OnRewardListClose;
        chest.onShowHandler = OnRewardListShow;
        chest.SetData(data);
        // Chest particles are scaled to the design-resolution scale, or to 1 when none is found.
        chest.SetScale(GetScale());
        chests.Add(chest);
        go.transform.localPosition = new Vector3(x, chestPrefab.transform.localPosition.y);
    }

    /// <summary>
    /// When no DesignResolution exists among the children, the lookup is repeated on every call and
    /// 1 is returned.
    /// </summary>
    float GetScale()
    {
        if (_resolution == null)
        {
            _resolution = GetComponentInChildren<DesignResolution>();
        }
        if (_resolution != null)
        {
            return _resolution.TargetScale;
        }
        return 1f;
    }

    //协议删了，这个地方也不需要 用配置取得数据就OK
    public List<DailyActiveRewardInfo> GetRewardInfos()
    {
        // Returns the same configured tier list that CreateReward lays out.
        return ConfigManager.inst.DB_DailyActivies.GetTotalRewardList();
    }

    /// <summary>
    /// Builds the row order. Ongoing activities come first, most recently updated first. Unstarted
    /// ones follow, by descending MaxScore and then internalId. Finished ones and then locked ones
    /// come last, each by ascending UnlockLevel.
    /// </summary>
    List<DailyActivyInfo> GetData()
    {
        var result = new List<DailyActivyInfo>();
        List<DailyActivyInfo> datas = ConfigManager.inst.DB_DailyActivies.GetTotalActivyInfos();
        List<DailyActivyInfo> Finish = new List<DailyActivyInfo>();
        List<DailyActivyInfo> UnStart = new List<DailyActivyInfo>();
        List<DailyActivyInfo> Lock = new List<DailyActivyInfo>();
        List<DailyActivyInfo> Ongoing = new List<DailyActivyInfo>();

        for (int i = 0; i < datas.Count; i++)
        {
            DailyActivyInfo info = datas[i];
            // Locking is checked before any DB record is read, so a locked activity goes to Lock
            // even if it has progress.
            if (IsLock(info))
            {
                Lock.Add(info);
                continue;
            }
            //活动数据
            var data = DBManager.inst.DB_DailyActives.Get(info.internalId);
            // A missing record or a record with zero progress counts as unstarted. Any nonzero
            // progress that is not finished counts as ongoing.
            if (data != null && data.IsFinish)
            {
                Finish.Add(info);
            }
            else if (data == null || data.Progress == 0)
            {
                UnStart.Add(info);
            }
            else
            {
                //正在进行中
                Ongoing.Add(info);
            }
        }

        // Finished and locked rows compare by UnlockLevel only, and List.Sort is not stable, so
        // rows with equal levels have no fixed order among themselves.
        Finish.Sort(CompareItemWithUnLockLevel);
        Lock.Sort(CompareItemWithUnLockLevel);
        UnStart.Sort(CompareItemWithScore);

        Ongoing.Sort(CompareItemWithUpdateTime);

        // Walking backwards turns the ascending sorts into descending display order. UpdateTimes
        // 10, 20 and 30, for example, are listed as 30, 20, 10.
        for (var i = Ongoing.Count - 1; i >= 0; i--)
        {
            result.Add(Ongoing[i]);
        }
        for (var i = UnStart.Count - 1; i >= 0; i--)
        {
            result.Add(UnStart[i]);
        }
        for (var i = 0; i < Finish.Count; i++)
        {
            result.Add(Finish[i]);
        }

        for (var i = 0; i < Lock.Count; i++)
        {
            result.Add(Lock[i]);
        }

        Ongoing.Clear();
        UnStart.Clear();
        Lock.Clear();
        Finish.Clear();
        return result;
    }

    int CompareItemWithUnLockLevel(DailyActivyInfo a, DailyActivyInfo b)
    {
        int requirea = a.UnlockLevel;
        int requireb = b.UnlockLevel;
        return requirea.CompareTo(requireb);
    }

    int CompareItemWithUpdateTime(DailyActivyInfo a, DailyActivyInfo b)
    {
        // Only called for Ongoing rows, which always have a record, so neither lookup is null here.
        var activeA = DBManager.inst.DB_DailyActives.Get(a.internalId);
        var activeB = DBManager.inst.DB_DailyActives.Get(b.internalId);
        if (activeA.UpdateTime == activeB.UpdateTime)
        {
            return CompareItemWithScore(a, b);
        }
        return activeA.UpdateTime.CompareTo(activeB.UpdateTime);
    }

    /// <summary>
    /// Falls back to internalId, so rows with equal MaxScore still get a fixed order.
    /// </summary>
    int CompareItemWithScore(DailyActivyInfo a, DailyActivyInfo b)
    {
        if (a.MaxScore == b.MaxScore)
        {
            return CompareItemWithScoreId(a, b);
        }
        return a.MaxScore.CompareTo(b.MaxScore);
    }

    int CompareItemWithScoreId(DailyActivyInfo a, DailyActivyInfo b)
    {
        int ia = a.internalId;
        int ib = b.internalId;
        return ia.CompareTo(ib);
    }

    bool IsLock(DailyActivyInfo data)
    {
        // Equal levels unlock the activity: stronghold level 5 against UnlockLevel 5 is not
        // locked.
        return CityManager.inst.mStronghold.mLevel < data.UnlockLevel;
    }
}
