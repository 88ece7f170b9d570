namespace DB
{
    /// <summary>
    /// The thrones, one a kingdom, by world id.
    /// </summary>
    public class WonderDB : KeyedDB<long, WonderData>
    {
        public WonderDB() : base("world_id")
        {
        }
    }
}
