/*
 * Loads alliance personal chest rows into two dictionaries, keyed by ID and by internal id. Each
 * row can build its own localized description. A row with no formula localizes its description key
 * directly. Otherwise the "&"-separated key=value pairs in the formula become numbered parameters
 * for the description text. Clear empties the dictionaries but keeps them, so GetData returns null
 * after Clear instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Collections;

public class AlliancePersonalChestInfo
{
    public long internalId;
    [Config(Name = "id")]
    public string ID;
    [Config(Name = "category")]
    public string category;
    [Config(Name = "formula")]
    public string formula;
    [Config(Name = "chest_id")]
    public long chestId;
    [Config(Name = "description")]
    public string description;

    public string LocalDescription
    {
        get
        {
            if (string.IsNullOrEmpty(this.formula))
            {
                return I2.Loc.ScriptLocalization.Get(description, true);
            }
            else
            {
                // Parameters are keyed "0", "1", and so on, in formula order. For example,
                // "quality=3&count=5" gives "0" = the localized "equip_color_3" text and "1" =
                // "5".
                var dict = new Dictionary<string, string>();
                int index = 0;
                string[] paras = formula.Split(new char[] { '&' }, StringSplitOptions.RemoveEmptyEntries);
                if (paras != null)
                {
                    foreach (var str in paras)
                    {
                        string[] kv = str.Split(new char[] { '='}, StringSplitOptions.RemoveEmptyEntries);
                        // A pair without both a key and a value is skipped and does not use up an
                        // index. In "a=b=c", only "b" is taken.
                        if (kv.Length >= 2)
                        {
                            string _value = kv[1];
                            // For the quality key, the raw value is replaced by the localized
                            // color name built from it.
                            if (kv[0] == "quality")
                            {
                                //it is the special condition
                                string colorKey = "equip_color_" + _value;
                                _value = I2.Loc.ScriptLocalization.Get(colorKey);
                            }
                            dict.Add(index.ToString(), _value);
                            index++;
                        }
                    }
                }
                return I2.Loc.ScriptLocalization.GetWithPara(this.description, dict, true);
            }
        }
    }
}
public class ConfigAlliancePersonalChest
{
    private Dictionary<string, AlliancePersonalChestInfo> m_DataByUniqueID = null;
    private Dictionary<long, AlliancePersonalChestInfo> m_DataByInternalID = null;
	
	public void BuildDB(object res)
    {
        ConfigParse parse = new ConfigParse();
        parse.Parse<AlliancePersonalChestInfo, string>(res as Hashtable, "ID", out m_DataByUniqueID, out m_DataByInternalID);
    }

    public void Clear()
    {
        if(m_DataByUniqueID != null)
        {
            m_DataByUniqueID.Clear();
        }
        if(m_DataByInternalID != null)
        {
            m_DataByInternalID.Clear();
        }
    }

    /// <summary>
    /// Returns null for an unknown internal id. It throws if BuildDB has never run, because the
    /// dictionary is still null.
    /// </summary>
    public AlliancePersonalChestInfo GetData(long internalId)
    {
        if (m_DataByInternalID.ContainsKey(internalId))
        {
            return m_DataByInternalID[internalId];
        }
        return null;
    }
}
