/// <summary>
/// Hands out negative ids counting down from -1 and ignores the type.
/// </summary>
public class ClientIdCreater
{
    public enum IdType
    {
        ITEM
    }

    private static long _lastId;

    public static long CreateLongId(IdType type)
    {
        return --_lastId;
    }
}
