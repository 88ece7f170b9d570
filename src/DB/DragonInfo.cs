namespace DB
{
    public class DragonInfo
    {
        public long internalId;
        [Config(Name = "level")]
        public int level;
        [Config(Name = "age")]
        public int age;
        [Config(Name = "skill_slot")]
        public int skill_slot;
    }
}
