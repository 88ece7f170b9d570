/*
 * Holds a dragon's uid, level, march id and skill bars as DragonDB decodes them.
 */
namespace DB
{
    public class DragonData : BaseData
    {
        public enum Tendency
        {
        }

        public long uid;
        public long Level;
        public long MarchId;
        public DragonSkillBars Skills = new DragonSkillBars();
    }
}
