namespace DB
{
    public class BaseData
    {
    }
}
