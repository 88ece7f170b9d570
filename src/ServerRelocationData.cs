/// <summary>
/// A plain holder for one world id, with no logic of its own.
/// </summary>
public class ServerRelocationData
{
    public long WorldID;
}
