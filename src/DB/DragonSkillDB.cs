/*
 * Indexes the player's dragon skills by "skill_id" and answers queries that join them with the
 * skill config or count them by level.
 */
using System.Collections.Generic;

namespace DB
{
    public class DragonSkillDB : KeyedDB<long, DragonSkillData>
    {
        public DragonSkillDB() : base("skill_id")
        {
        }

        /// <summary>
        /// The ids of the player's skills whose config row is of the group.
        /// </summary>
        public List<long> GetSkillDataByGroupId(long groupId)
        {
            List<long> result = new List<long>();
            foreach (long skillId in Datas.Keys)
            {
                ConfigDragonSkillMainInfo info = ConfigManager.inst.DB_ConfigDragonSkillMain.GetSkillMainInfo(skillId);
                // Skills with no config row are skipped instead of causing a failure.
                if (info != null && info.group_id == groupId)
                {
                    result.Add(skillId);
                }
            }
            return result;
        }

        public long GetLevelCount(int level)
        {
            long count = 0;
            foreach (DragonSkillData skill in Datas.Values)
            {
                // Counts skills at or above level: skills at levels 1, 3 and 5 with level 3 give
                // 2.
                if (skill.level >= level)
                {
                    count++;
                }
            }
            return count;
        }
    }
}
