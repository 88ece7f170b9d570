/*
 * Turns a loaded table into typed objects by reflection; the table is a Hashtable holding a
 * headers list and one ArrayList per numeric row key. Parse orders the rows by id, builds each
 * object through Fill, and indexes it both by internalId and by the value of a chosen key field.
 * Fill matches each field's Config attribute to a header column and converts the cell with a
 * ConfigManager helper, a named parse function, or a custom type's own Parse method.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

public class ConfigParse
{
    /// <summary>
    /// Named parsers that ConfigAttribute.ParseFuncKey can select. A key that is not listed here
    /// makes Fill throw KeyNotFoundException.
    /// </summary>
    private static Dictionary<string, Func<object, object>> _parseFuncs = new Dictionary<string, Func<object, object>>
    {
        { "ParseBenfits", ParseBenfits }
    };

    public void Clear()
    {
    }

    public void Parse<T, TKey>(Hashtable table, string keyField, out Dictionary<TKey, T> byKey) where T : new()
    {
        Dictionary<long, T> byInternalId;
        Parse(table, keyField, out byKey, out byInternalId);
    }

    public void Parse<T, TKey>(Hashtable table, string keyField, out Dictionary<TKey, T> byKey, out Dictionary<long, T> byInternalId) where T : new()
    {
        // Both outputs are assigned before any check, so bad input yields empty dictionaries
        // rather than null.
        byKey = new Dictionary<TKey, T>();
        byInternalId = new Dictionary<long, T>();
        ArrayList headers = table == null ? null : table["headers"] as ArrayList;
        if (headers == null)
        {
            D.error("{0} load error - invalid hashtable", typeof(T));
            return;
        }
        SortedDictionary<long, ArrayList> rows = new SortedDictionary<long, ArrayList>();
        foreach (DictionaryEntry entry in table)
        {
            long internalId;
            // Only array values under numeric keys count as rows, which skips the headers entry.
            // The sorted map visits rows by ascending id, so when two rows share a key value, such
            // as ids 3 and 5 both having ID "a", byKey keeps row 5.
            if (entry.Value is ArrayList && long.TryParse(entry.Key.ToString(), out internalId))
            {
                rows[internalId] = (ArrayList)entry.Value;
            }
        }
        // keyField must name a public field of T. Otherwise GetField returns null and the GetValue
        // call below fails.
        FieldInfo keyMember = typeof(T).GetField(keyField);
        foreach (KeyValuePair<long, ArrayList> row in rows)
        {
            T data = Fill<T>(headers, row.Value, row.Key);
            byInternalId[row.Key] = data;
            object key = keyMember.GetValue(data);
            // Rows whose key is null appear only in byInternalId, and the cast needs the key
            // field's type to be TKey.
            if (key != null)
            {
                byKey[(TKey)key] = data;
            }
        }
    }

    private T Fill<T>(ArrayList headers, ArrayList row, long internalId) where T : new()
    {
        T data = new T();
        // internalId is taken from the row key and converted to the field's own type; it needs no
        // Config attribute.
        FieldInfo idField = typeof(T).GetField("internalId");
        if (idField != null)
        {
            idField.SetValue(data, Convert.ChangeType(internalId, idField.FieldType));
        }
        foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public))
        {
            ConfigAttribute attr = (ConfigAttribute)Attribute.GetCustomAttribute(field, typeof(ConfigAttribute));
            if (attr == null)
            {
                continue;
            }
            // A custom type is created for every row and receives the whole headers and row to
            // read for itself. It stays at its defaults when it has no Parse(ArrayList, ArrayList)
            // method.
            if (attr.CustomType != null)
            {
                object custom = Activator.CreateInstance(attr.CustomType);
                MethodInfo parse = attr.CustomType.GetMethod("Parse", new Type[] { typeof(ArrayList), typeof(ArrayList) });
                if (parse != null)
                {
                    parse.Invoke(custom, new object[] { headers, row });
                }
                field.SetValue(data, custom);
                continue;
            }
            int index = ConfigManager.GetIndex(headers, attr.Name);
            if (index < 0)
            {
                continue;
            }
            // A named parse function takes precedence over the field's type.
            if (attr.ParseFuncKey != null)
            {
                field.SetValue(data, _parseFuncs[attr.ParseFuncKey](ConfigManager.GetString(row, index)));
            }
            else if (field.FieldType == typeof(string))
            {
                field.SetValue(data, ConfigManager.GetString(row, index));
            }
            else if (field.FieldType == typeof(bool))
            {
                field.SetValue(data, ConfigManager.GetBool(row, index));
            }
            else if (field.FieldType == typeof(long))
            {
                long value;
                // Integer text is parsed exactly, so ids beyond double precision survive. Anything
                // else falls back to GetDouble and truncation, so "12.7" gives 12.
                if (!long.TryParse(ConfigManager.GetString(row, index), NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
                {
                    value = (long)ConfigManager.GetDouble(row, index);
                }
                field.SetValue(data, value);
            }
            else if (field.FieldType == typeof(int))
            {
                field.SetValue(data, ConfigManager.GetInt(row, index));
            }
            else if (field.FieldType == typeof(float))
            {
                field.SetValue(data, (float)ConfigManager.GetDouble(row, index));
            }
            else
            {
                field.SetValue(data, ConfigManager.GetDouble(row, index));
            }
        }
        return data;
    }

    /// <summary>
    /// Text such as "1,0.5;3,2" becomes {1: 0.5, 3: 2}. Empty segments between semicolons are
    /// skipped, and a later pair with the same key replaces the earlier value.
    /// </summary>
    private static object ParseBenfits(object cell)
    {
        Dictionary<int, float> benefits = new Dictionary<int, float>();
        foreach (string pair in cell.ToString().Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
        {
            string[] parts = pair.Split(',');
            benefits[int.Parse(parts[0], CultureInfo.InvariantCulture)] = float.Parse(parts[1], CultureInfo.InvariantCulture);
        }
        return benefits;
    }
}
