using System;
using UnityEngine;

/// <summary>
/// One target group of the time-limited goal dialog, with its title and its previous round.
/// </summary>
public class TimeLimitedGoalScoreTargetGroupContainer : MonoBehaviour
{
    public UILabel title;
    public GameObject history;
    public Action OnItemReady;
    public long Type;
    private TimeLimitedGoalScoreGroupData _history;

    public void SetData(TimeLimitedGoalScoreGroupData data)
    {
        Type = data.Type;
    }

    public void SetTitle(string text)
    {
        title.text = Utils.XLAT(text);
    }

    public void SetHistoryData(TimeLimitedGoalScoreGroupData data)
    {
        _history = data;
    }

    public void UpdateUI()
    {
        Utils.SetActive(history, _history != null);
        if (OnItemReady != null)
        {
            OnItemReady();
        }
    }

    public void Dispose()
    {
        OnItemReady = null;
    }
}
