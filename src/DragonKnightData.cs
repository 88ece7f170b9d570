/// <summary>
/// Plain record of a dragon knight's user, level, talent points, forge job, dungeon end time and
/// spirit.
/// </summary>
public class DragonKnightData
{
    public long UserId;
    public long Level;
    public long TalentPoint;
    public long ForgeJobId;
    public long CurrentDungeonEndTime;
    public long Spirit;
}
