/*
 * Shows one type tab of the seven-day activity with its identifier fields and a count badge.
 * SetNofity shows the count when it is above zero, hides the badge otherwise, and does nothing
 * when no badge object is assigned.
 */
using UI;
using UnityEngine;

public class ActivitySevenDayCategoryOfType : Category
{
    [SerializeField] private GameObject _notificationGo;
    [SerializeField] private UILabel _notificationValue;

    public long ActivityId;
    public long GroupId;
    public long DayIndex;
    public long TabId;

    public void SetNofity(int count)
    {
        if (!_notificationGo)
        {
            return;
        }

        if (count > 0)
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
