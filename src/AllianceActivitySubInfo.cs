/*
 * Config row naming one alliance sub-activity and the activity it belongs to; LocName translates
 * name through Utils.XLAT on every read.
 */
using UnityEngine;

public class AllianceActivitySubInfo
{
    public long internalId;
    [Config(Name = "id")]
    public string ID;
    [Config(Name = "alliance_activity_id")]
    public long ActivityMainID;
    [Config(Name = "name")]
    public string name;


    #region xlsx loc properties
    public string LocName
    {
        get
        {
            return Utils.XLAT(name);
        }
    }
    #endregion
}
