public static class DragonKnightUtils
{
    public static long DungeonRaidJobId
    {
        get
        {
            JobHandle job = JobManager.Instance.GetSingleJobByClass(JobEvent.JOB_DRAGON_KNIGHT_DUNGEON_RAID);
            return job == null ? 0 : job.GetJobID();
        }
    }

    /// <summary>
    /// The dungeon is a scene of its own, which this client does not hold.
    /// </summary>
    public static void ShowDungeonScene(DungeonLeaveType leaveType, bool fromCity)
    {
        D.warn("dragon knight dungeon scene is not in this client");
    }
}
