/// <summary>
/// One timed job decoded from server rows, with its remaining time measured against the synced
/// server clock. The implicit bool conversion lets callers write if (job) as a null test.
/// </summary>
public class JobHandle
{
    public long jobId;
    public object Data;
    public long startTime;
    public long endTime;
    public long eventType;

    public static implicit operator bool(JobHandle job)
    {
        return job != null;
    }

    public bool IsFinished()
    {
        return LeftTime() <= 0;
    }

    public long GetJobID()
    {
        return jobId;
    }

    public long StartTime()
    {
        return startTime;
    }

    public long EndTime()
    {
        return endTime;
    }

    public JobEvent GetJobEvent()
    {
        return (JobEvent)eventType;
    }

    public long LeftTime()
    {
        // Clamped at zero, e.g. endTime 100 at server time 130 gives 0 and not -30, so IsFinished
        // stays true.
        return System.Math.Max(0, endTime - NetServerTime.inst.ServerTimestamp);
    }

    public long Duration()
    {
        return endTime - startTime;
    }
}
