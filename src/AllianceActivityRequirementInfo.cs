/*
 * Config row for one alliance activity requirement, whose localized Description fills the text
 * key's placeholders "1" and "2" with Unit and ValueOneUnit.
 */
using UnityEngine;
using System.Collections.Generic;
using I2.Loc;

public class AllianceActivityRequirementInfo
{
	public long internalId;
    [Config(Name = "id")]
    public string ID;
    [Config(Name = "alliance_activity_id")]
    public long ActivityMainSubInfo_ID;

    [Config(Name = "priority")]
    public int Priority;
    [Config(Name = "requirement")]
    public string Requirement;
    [Config(Name = "req_param_1")]
    public int Unit;
    [Config(Name = "req_value_1")]
    public int ValueOneUnit;
    [Config(Name = "description")]
    public string DescriptionKey;

    public string Description
    {
        // A new parameter dictionary is built and the text resolved on every read; with Unit 3 and
        // ValueOneUnit 50 the key gets "3" for "1" and "50" for "2".
        get
        {
            Dictionary<string, string> para = new Dictionary<string, string>();
            para.Add("1", Unit.ToString());
            para.Add("2", ValueOneUnit.ToString());
            return ScriptLocalization.GetWithPara(DescriptionKey, para, true);
        }
    }
}
