namespace DB
{
    /// <summary>
    /// The marches the player can see, by march id.
    /// </summary>
    public class MarchDB : KeyedDB<long, MarchData>
    {
        public MarchDB() : base("march_id")
        {
        }
    }
}
