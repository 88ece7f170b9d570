namespace DB
{
    /// <summary>
    /// The players the player can see, by uid.
    /// </summary>
    public class UserDB : KeyedDB<long, UserData>
    {
        public UserDB() : base("uid")
        {
        }
    }
}
