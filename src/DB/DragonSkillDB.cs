namespace DB
{
    public class DragonSkillDB : KeyedDB<long, DragonSkillData>
    {
        public DragonSkillDB() : base("skill_id")
        {
        }

        public long GetLevelCount(int level)
        {
            long count = 0;
            foreach (DragonSkillData skill in Datas.Values)
            {
                if (skill.level >= level)
                {
                    count++;
                }
            }
            return count;
        }
    }
}
