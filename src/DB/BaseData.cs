/*
 * Base row type whose Decode does nothing until a subclass overrides it.
 */
using System.Collections;

namespace DB
{
    public class BaseData
    {
        public virtual void Decode(Hashtable data)
        {
        }
    }
}
