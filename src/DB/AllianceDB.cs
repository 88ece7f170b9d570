namespace DB
{
    /// <summary>
    /// The alliances the player can see, by alliance id.
    /// </summary>
    public class AllianceDB : KeyedDB<long, AllianceData>
    {
        public AllianceDB() : base("alliance_id")
        {
        }
    }
}
