using System.Collections;
using System.Collections.Generic;

namespace DB
{
    /// <summary>
    /// The dragon's skill bars by usability, each a list of skill ids, 0 for an empty slot.
    /// </summary>
    public class DragonSkillBars
    {
        public Hashtable bars = new Hashtable();

        public List<long> GetSkillBar(string usability)
        {
            ArrayList bar = bars[usability] as ArrayList;
            if (bar == null)
            {
                return null;
            }
            List<long> ids = new List<long>();
            foreach (object id in bar)
            {
                ids.Add(System.Convert.ToInt64(id));
            }
            return ids;
        }
    }
}
