/*
 * Loads HUD link rows through ConfigParse into a lookup keyed by the internalId field, returning
 * null for unknown ids.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;

public class QuestLinkHUDInfo
{
    public long internalId;
    [Config(Name = "id")]
    public int ID;
    [Config(Name = "type")]
    public string Type;
    [Config(Name = "para")]
    public string Param;
    public string Description;
}

public class ConfigQuestLinkHUD {
    public Dictionary<long, QuestLinkHUDInfo> internalId2Info;
    private ConfigParse parse = new ConfigParse();
    public ConfigQuestLinkHUD() 
    {
    }
    public void BuildDB(System.Object res)
    {
        parse.Clear();
        // internalId2Info is replaced through the out argument; it stays null until BuildDB has
        // run.
        parse.Parse<QuestLinkHUDInfo, long>(res as Hashtable, "internalId", out internalId2Info);
    }
    public QuestLinkHUDInfo GetQuestLinkHudInfo(long internalId)
    {
        if(internalId2Info.ContainsKey(internalId))
        {
            return internalId2Info[internalId];
        }
        return null;
    }
}
