/*
 * Keeps every job row in one table keyed by job_id and raises events when jobs appear or are
 * removed. Decode fills or updates a JobHandle from a row, and the OnUpdated and OnRemoved
 * overrides turn table changes into OnJobCreated and OnJobRemove notifications that carry the job
 * id. Lookups read the shared Datas dictionary directly.
 */
using System;
using System.Collections;
using DB;

public class JobManager : DataTable<long, JobHandle>
{
    private static JobManager _instance;

    public static JobManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new JobManager();
            }
            return _instance;
        }
    }

    public event Action<long> OnJobCreated;
    public event Action<long> OnJobRemove;

    /// <summary>
    /// Passes job_id to the base table as the name of its key.
    /// </summary>
    private JobManager() : base("job_id")
    {
    }

    public JobHandle GetJob(long jobId)
    {
        return Get(jobId);
    }

    /// <summary>
    /// Returns the first match in dictionary order, or null. When several jobs share one event,
    /// which one is returned is not defined.
    /// </summary>
    public JobHandle GetSingleJobByClass(JobEvent jobEvent)
    {
        foreach (JobHandle job in Datas.Values)
        {
            if (job.GetJobEvent() == jobEvent)
            {
                return job;
            }
        }
        return null;
    }

    /// <summary>
    /// Gives null both for an unknown id and for a job whose end time has passed on the server
    /// clock.
    /// </summary>
    public JobHandle GetUnfinishedJob(long jobId)
    {
        JobHandle job = Get(jobId);
        return job != null && !job.IsFinished() ? job : null;
    }

    protected override void OnUpdated(long key, JobHandle job, bool created)
    {
        // Only newly created rows raise OnJobCreated; an update to an existing job raises nothing.
        if (created && OnJobCreated != null)
        {
            OnJobCreated(key);
        }
    }

    /// <summary>
    /// Listeners still find the job while they hear of its removal.
    /// </summary>
    protected override void OnRemoved(long key, JobHandle job)
    {
        if (OnJobRemove != null)
        {
            // The job is put back only while the callbacks run, so GetJob(key) inside a listener
            // still finds it. Add throws on a duplicate key, so this relies on the key already
            // being absent.
            Datas.Add(key, job);
            OnJobRemove(key);
            // Taken out again after the listeners return, so the table ends without the job.
            Datas.Remove(key);
        }
    }

    protected override void Decode(JobHandle job, Hashtable row)
    {
        DatabaseTools.UpdateData(row, "job_id", ref job.jobId);
        DatabaseTools.UpdateData(row, "start_time", ref job.startTime);
        DatabaseTools.UpdateData(row, "end_time", ref job.endTime);
        DatabaseTools.UpdateData(row, "event_type", ref job.eventType);
        string jobEvent = null;
        // When present, a named event string overrides event_type, e.g. "JOB_RESEARCH" sets
        // eventType to 4. An unknown name makes Enum.Parse throw.
        if (DatabaseTools.UpdateData(row, "event", ref jobEvent))
        {
            job.eventType = (long)(JobEvent)Enum.Parse(typeof(JobEvent), jobEvent);
        }
        // data is assigned only when the row has it, so an update row without data keeps the
        // earlier payload.
        if (row.ContainsKey("data"))
        {
            job.Data = row["data"];
        }
    }
}
