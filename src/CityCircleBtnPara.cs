/*
 * Data for one touch-circle button. The constructor sets its identity, action and attachment;
 * needEffect and showRedPoint stay false and isActive stays true until someone changes them.
 */
using UnityEngine;

/// <summary>
/// One button of the city touch circle: its icon, title and action.
/// </summary>
public class CityCircleBtnPara
{
    public AtlasType atlas;
    public string icon;
    public string titleid;
    public EventDelegate ed;
    public bool closeAfterClick;
    public string buttonId;
    public GameObject attachment;
    public object attachData;
    public bool needEffect;
    public bool showRedPoint;
    public bool isActive = true;

    /// <summary>
    /// closeAfterClick defaults to true; buttonId, attachment and attachData default to null.
    /// </summary>
    public CityCircleBtnPara(AtlasType atlas, string icon, string titleid, EventDelegate ed, bool closeAfterClick = true, string buttonId = null, GameObject attachment = null, object attachData = null)
    {
        this.atlas = atlas;
        this.icon = icon;
        this.titleid = titleid;
        this.ed = ed;
        this.closeAfterClick = closeAfterClick;
        this.buttonId = buttonId;
        this.attachment = attachment;
        this.attachData = attachData;
    }
}
