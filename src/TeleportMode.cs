/// <summary>
/// Teleport modes; ADVANCE_TELEPORT is the only value, and so also the default.
/// </summary>
public enum TeleportMode
{
    ADVANCE_TELEPORT
}
