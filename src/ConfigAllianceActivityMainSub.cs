using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ConfigAllianceActivityMainSub
{
    /// <summary>
    /// No Clear here, so the maps live until BuildDB replaces them.
    /// </summary>
    Dictionary<string, AllianceActivitySubInfo> datas;
    Dictionary<long, AllianceActivitySubInfo> dicByInternalId;
    ConfigParse parse = new ConfigParse();
    /// <summary>
    /// Build the DB.
    /// </summary>
    /// <param name='res'>
    /// Result.
    /// </param>
    public void BuildDB (object res)
    {
        parse.Parse<AllianceActivitySubInfo,string>(res as Hashtable, "ID", out datas,out dicByInternalId);
    }
    
    /// <summary>
    /// Gets the data.
    /// </summary>
    /// <returns>
    /// The data.
    /// </returns>
    /// <param name='id'>
    /// Identifier.
    /// </param>
    public AllianceActivitySubInfo GetData(long id)
    {
        // Throws if BuildDB has not run; an unknown id returns null.
        if(dicByInternalId.ContainsKey(id))
            return dicByInternalId[id];
        
        return null;
    }
    
    public AllianceActivitySubInfo GetData(string id)
    {
        if(datas.ContainsKey(id))
            return datas[id];
        
        return null;
    }
}
