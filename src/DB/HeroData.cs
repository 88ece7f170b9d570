/*
 * A hero's uid and level as HeroDB fills them in.
 */
namespace DB
{
    public class HeroData : BaseData
    {
        public long uid;
        public long level;
    }
}
