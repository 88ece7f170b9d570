using System.Collections.Generic;

namespace DB
{
    public class TroopsInfo
    {
        public Dictionary<string, Unit> troops;
    }
}
