namespace DB
{
    /// <summary>
    /// The rallies the player can see, by rally id.
    /// </summary>
    public class RallyDB : KeyedDB<long, RallyData>
    {
        public RallyDB() : base("rally_id")
        {
        }
    }
}
