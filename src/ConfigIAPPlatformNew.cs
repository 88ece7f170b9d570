/*
 * Builds purchase platform rows without going through ConfigParse. Each numeric key of the table
 * is one row, and every row is passed, together with the shared headers, to the IAPPlatformNewInfo
 * constructor in ascending id order.
 */
using System.Collections;
using System.Collections.Generic;

public class ConfigIAPPlatformNew
{
    private List<IAPPlatformNewInfo> _datas = new List<IAPPlatformNewInfo>();

    public void Clear()
    {
        _datas = new List<IAPPlatformNewInfo>();
    }

    public void BuildDB(object res)
    {
        Hashtable table = res as Hashtable;
        // A null argument, a non-table argument or a missing headers entry logs an error and
        // leaves the previous list untouched.
        ArrayList headers = table == null ? null : table["headers"] as ArrayList;
        if (headers == null)
        {
            D.error("IAPPlatformNewInfo load error - invalid hashtable");
            return;
        }
        SortedDictionary<long, ArrayList> rows = new SortedDictionary<long, ArrayList>();
        foreach (DictionaryEntry entry in table)
        {
            long internalId;
            // Only array values under numeric keys count as rows, which skips the headers entry.
            // The sorted map orders ids numerically, so keys 10 and 2 come out as 2 and then 10.
            if (entry.Value is ArrayList && long.TryParse(entry.Key.ToString(), out internalId))
            {
                rows[internalId] = (ArrayList)entry.Value;
            }
        }
        _datas = new List<IAPPlatformNewInfo>();
        foreach (KeyValuePair<long, ArrayList> row in rows)
        {
            _datas.Add(new IAPPlatformNewInfo(row.Key, headers, row.Value));
        }
    }

    public List<IAPPlatformNewInfo> GetAll()
    {
        // Returns the stored list itself, so a caller's changes affect every later caller.
        return _datas;
    }
}
