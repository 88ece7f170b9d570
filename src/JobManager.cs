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

    private JobManager() : base("job_id")
    {
    }

    public JobHandle GetJob(long jobId)
    {
        return Get(jobId);
    }

    protected override void Decode(JobHandle job, Hashtable row)
    {
        DatabaseTools.UpdateData(row, "job_id", ref job.jobId);
        if (row.ContainsKey("data"))
        {
            job.Data = row["data"];
        }
    }
}
