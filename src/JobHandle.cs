/// <summary>
/// One timed job of the player, such as a building upgrade or a peace shield; Data holds the job's
/// own parameters as the server sent them.
/// </summary>
public class JobHandle
{
    public long jobId;
    public object Data;
}
