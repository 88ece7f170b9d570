/// <summary>
/// Shared instance whose CurrentResearch asks JobManager for the single research job on every read,
/// caching nothing.
/// </summary>
public class ResearchManager
{
    public static ResearchManager inst = new ResearchManager();

    public JobHandle CurrentResearch
    {
        get { return JobManager.Instance.GetSingleJobByClass(JobEvent.JOB_RESEARCH); }
    }
}
