/// <summary>
/// Enum of ways to leave a dungeon, with None as its only value.
/// </summary>
public enum DungeonLeaveType
{
    None
}
