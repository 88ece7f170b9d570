/*
 * Maps internal-id ranges to config table names and answers whether an internal id belongs to the
 * building, item, research or benefit table.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ConfigAddress
{
    Dictionary<string, string> addresss = new Dictionary<string, string>();

	public void BuildDB (object res)
	{
        Hashtable data = res as Hashtable;
        foreach (DictionaryEntry e in data)
        {
            // Add throws on a repeated key, so a second BuildDB needs Clear first.
            addresss.Add(e.Key.ToString(), e.Value.ToString());
        }
	}

    public string GetConfigName(long interalID)
    {
        string key = null;
        // Drops the last five digits and puts five zeros back: 1234567 gives 12 and then the key
        // "1200000".
        key = (interalID / 100000).ToString() + "00000";
        string configName = string.Empty;
        // An unmapped range yields an empty string, so each Is check is false for it.
        if (!addresss.TryGetValue(key, out configName))
            configName = string.Empty;
        return configName;
    }
    public bool IsBuilding(long internalID)
    {
        return (GetConfigName(internalID).Equals("buildings"));
    }

    public bool IsItem(long internalID)
    {
        return (GetConfigName(internalID).Equals("itemlist"));
    }

    public bool IsResearch(long internalID)
    {
        return (GetConfigName(internalID).Equals("researches"));
    }

    public bool IsBenefit(long internalID)
    {
        return (GetConfigName(internalID).Equals("benefits"));
    }

	/// <summary>
	/// Clear this instance.
	/// </summary>
	public void Clear()
	{
		if (addresss != null)
        {
			addresss.Clear();
		}
	}
}
