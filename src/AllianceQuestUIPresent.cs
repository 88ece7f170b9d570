/*
 * Shows a timed quest as a countdown: if the record's job exists, Refresh fills the bar with the
 * elapsed share and the text with the remaining time, otherwise it leaves both empty.
 */
using UnityEngine;
using DB;

public class AllianceQuestUIPresent
    : BasePresent
{
    private TimerQuestData data;
    public override int IconType
    {
        get { return ICON_UITEXTURE; }
    }

    /// <summary>
    /// Here Data means the timer-quest record for DataID, fetched once and kept; it hides the base
    /// PresentData that IsFinish still reads.
    /// </summary>
    protected TimerQuestData Data
    {
        get
        {
            if (null == data)
            {
                data = DBManager.inst.DB_Local_TimerQuest.Get(DataID);
            }
            return data;
        }
    }

    public bool NeedUpgardeBar
    {
        get
        {
            return Data.jobId > 0;
        }
    }

    protected JobHandle Job
    {
        get
        {
            return JobManager.Instance.GetJob(Data.jobId);
        }
    }

    public override void Refresh()
    {
        ProgressValue = 0;
        ProgressContent = string.Empty;

        if(null == Job)
        {
            return;
        }
        // 30 left of a 120 duration gives 0.75.
        float percent = 1f -  (float)Job.LeftTime() / Job.Duration();
        ProgressValue = percent;
        ProgressContent = Utils.FormatTime(Job.LeftTime());
    }

}
