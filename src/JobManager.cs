using System.Collections.Generic;

public class JobManager
{
    private static JobManager _instance;

    private Dictionary<long, JobHandle> _jobs = new Dictionary<long, JobHandle>();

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

    public JobHandle GetJob(long jobId)
    {
        JobHandle job;
        _jobs.TryGetValue(jobId, out job);
        return job;
    }
}
