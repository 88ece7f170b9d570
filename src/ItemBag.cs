public static class ItemBag
{
    /// <summary>
    /// Gold to finish a job at once: one gold a started minute of the time left past the free time.
    /// </summary>
    public static int CalculateCost(long leftTime, int freeTime, long jobId)
    {
        long time = leftTime - freeTime;
        return time <= 0 ? 0 : (int)((time + 59) / 60);
    }
}
