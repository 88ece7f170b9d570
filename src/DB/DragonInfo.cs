/*
 * Describes a march's dragon; three fields map to config names, and a positive phantomEndTime
 * marks a phantom dragon.
 */
namespace DB
{
    public class DragonInfo
    {
        public long internalId;
        [Config(Name = "level")]
        public long level;
        [Config(Name = "age")]
        public int age;
        [Config(Name = "skill_slot")]
        public int skill_slot;
        public DragonData.Tendency tendency;
        public long phantomEndTime;
    }
}
