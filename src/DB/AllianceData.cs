namespace DB
{
    public class AllianceData : BaseData
    {
    }
}
