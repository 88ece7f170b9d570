/*
 * Wraps dragon-related server actions. Initialize creates one HubPort per action, and each public
 * method packs its arguments into a Hashtable and sends it through the matching port. Initialize
 * must run before any request method, because every port field stays null until then. Result
 * callbacks fire only when the request reports success; on failure the caller hears nothing.
 */
using System;
using System.Collections;
using UnityEngine;

public class DragonAPI
{
    /// <summary>
    /// Back-reference set by the DragonController constructor; nothing in this class reads it.
    /// </summary>
    public DragonController parent;
    HubPort collectDragon;
    HubPort rename;
    HubPort claimlevelup;

    HubPort upgradeSkill;
    HubPort updateSkillColum;
    HubPort resetSkill;

    public void Initialize()
    {
        collectDragon = new HubPort("city:collectTroop");
        rename = new HubPort("dragon:rename");

        upgradeSkill = new HubPort("dragon:upgradeSkill");
        updateSkillColum = new HubPort("dragon:updateSkillColumn");
        resetSkill = new HubPort("dragon:resetSkill");

        claimlevelup = new HubPort("dragon:updateNotifyLastLevel");
    }

    public void CollectDragon(long uid, long city_id, long building_id, Action<object> callBack = null)
    {
        Hashtable data = new Hashtable();
        data.Add("uid", uid);
        data.Add("city_id", city_id);
        data.Add("building_id", building_id);

        // The reply is passed on as a Hashtable, so a payload of any other type reaches the
        // callback as null.
        collectDragon.SendRequest(data, (success, obj) => {
            if (success)
            {
                if (callBack != null)
                {
                    callBack(obj as Hashtable);
                }
            }
        });
    }

    public void RenameDragon(long id, string name, Action<object> callBack = null)
    {
        Hashtable data = new Hashtable();
        data.Add("uid", id);
        data.Add("name", name);
        rename.SendRequest(data, (success, obj) => {
            if (success)
            {
                if (callBack != null)
                {
                    callBack(obj as Hashtable);
                }
            }
        });

    }

    /// <summary>
    /// Sends the request without a callback, so the caller never learns the outcome.
    /// </summary>
    public void ClaimLevelUp(long id, int level)
    {
        Hashtable data = new Hashtable();
        data.Add("uid", id);
        data.Add("level", level);

        claimlevelup.SendRequest(data);
    }

    public void UpgradeSkill(long uid, long skillID, Action<object> callBack = null)
    {
        Hashtable data = new Hashtable();
        data.Add("uid", uid);
        data.Add("skill_id", skillID);
        upgradeSkill.SendRequest(data, (success, obj) => {
            if (success)
            {
                if (callBack != null)
                {
                    callBack(obj as Hashtable);
                }
            }
        });
    }

    public void UpgradeSkillColumn(long uid, int skillColumn, Action<object> callBack = null)
    {
        Hashtable data = new Hashtable();
        data.Add("uid", uid);
        data.Add("skill_column", skillColumn);
        updateSkillColum.SendRequest(data, (success, obj) => {
            if (success)
            {
                if (callBack != null)
                {
                    callBack(obj as Hashtable);
                }
            }
        });
    }

    /// <summary>
    /// Sends the value under "id" where the other dragon requests use "uid"; the DragonController
    /// wrapper passes a skill id here.
    /// </summary>
    public void RetSkill(long id, Action<object> callBack = null)
    {
        Hashtable data = new Hashtable();
        data.Add("id", id);
        resetSkill.SendRequest(data, (success, obj) => {
            if (success)
            {
                if (callBack != null)
                {
                    callBack(obj as Hashtable);
                }
            }
        });
    }
}
