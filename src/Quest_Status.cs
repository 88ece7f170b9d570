/// <summary>
/// finished and finished_wait_claim share value 1, so they compare as equal.
/// </summary>
public enum Quest_Status
{
    accepted = 0,
    finished = 1,
    finished_wait_claim = 1,
    claimed = 2
}
