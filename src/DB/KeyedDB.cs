using System.Collections;

namespace DB
{
    /// <summary>
    /// A player table whose rows decode themselves.
    /// </summary>
    public class KeyedDB<TKey, T> : DataTable<TKey, T> where T : BaseData, new()
    {
        public KeyedDB(string keyField) : base(keyField)
        {
        }

        protected override void Decode(T data, Hashtable row)
        {
            data.Decode(row);
        }
    }
}
