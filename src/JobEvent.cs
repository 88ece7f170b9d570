/// <summary>
/// Kinds of timed job; JobHandle stores one as a long and casts back.
/// </summary>
public enum JobEvent
{
    None,
    JOB_DK_FORGE = 1,
    JOB_DRAGON_KNIGHT_DUNGEON_RAID,
    JOB_FAKE_MARCH,
    JOB_RESEARCH
}
