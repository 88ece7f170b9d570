public class JobHandle
{
    public long jobId;
    public object Data;
    public long startTime;
    public long endTime;
    public JobEvent jobEvent;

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
        return jobEvent;
    }

    public long LeftTime()
    {
        return System.Math.Max(0, endTime - NetServerTime.inst.ServerTimestamp);
    }

    public long Duration()
    {
        return endTime - startTime;
    }
}
