/*
 * Shows one day tab of the seven-day activity, with its identifiers, a lock icon, a new tag and a
 * count badge. SetActiveTime stores the unlock timestamp and, when a lock object is assigned,
 * compares it with server time. SetNofity hides the badge while the tab is locked, so call it
 * after SetActiveTime. Clicking the tab before it unlocks shows a countdown toast instead of
 * selecting it.
 */
using UI;
using UnityEngine;

public class ActivitySevenDayCategoryOfDay : Category
{
    [SerializeField] private GameObject _notificationGo;
    [SerializeField] private UILabel _notificationValue;
    [SerializeField] private GameObject _locked;
    [SerializeField] private GameObject _newTag;

    private bool _isLocked;
    public long ActivityId;
    public long GroupId;
    public long DayIndex;
    public long TabId;

    /// <summary>
    /// Stays -1 until SetActiveTime runs, and OnCategoryClick ignores clicks while it is 0 or less.
    /// </summary>
    private long _activeTime = -1;

    public override void OnCategoryClick()
    {
        if (_activeTime <= 0)
        {
            return;
        }

        long now = NetServerTime.inst.ServerTimestamp;
        _isLocked = now < _activeTime;
        if (_isLocked)
        {
            long seconds = _activeTime - now;
            // Whole days are rounded down and shown plus one. For example, 90000 seconds gives 1
            // day and a toast of 2, while 3600 seconds gives 0 days and a formatted time instead.
            long days = seconds / 86400;
            if (days > 0)
            {
                UIManager.inst.toast.Show(Utils.XLAT("toast_seven_days_start_days", 0, days + 1));
            }
            else
            {
                UIManager.inst.toast.Show(Utils.XLAT("toast_seven_days_start_time", 0, Utils.FormatTime(seconds, false, false, true)));
            }
        }
        else
        {
            base.OnCategoryClick();
        }
    }
 
    public void SetNew(bool isNew)
    {
        if (_newTag)
        {
            _newTag.SetActive(isNew);
        }
    }

    public void SetActiveTime(long activeTime)
    {
        _activeTime = activeTime;
        if (_locked)
        {
            long now = NetServerTime.inst.ServerTimestamp;
            _isLocked = now < _activeTime;
            _locked.SetActive(_isLocked);
        }
    }

    public void SetNofity(int count)
    {
        if (!_notificationGo)
        {
            return;
        }

        if (count > 0 && !_isLocked)
        {
            _notificationGo.SetActive(true);
            _notificationValue.text = string.Empty + count;
        }
        else
        {
            _notificationGo.SetActive(false);
        }
    }
}
