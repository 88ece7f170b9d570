using UnityEngine;

/// <summary>
/// The time left of the knight's dungeon raid, over the cave.
/// </summary>
public class DKMopupTimerBar : MonoBehaviour
{
    public UILabel timeLabel;

    private JobHandle _job;

    public void SetJob(JobHandle job)
    {
        _job = job;
        Update();
    }

    void Update()
    {
        if (_job != null)
        {
            timeLabel.text = Utils.FormatTime(_job.LeftTime());
        }
    }
}
