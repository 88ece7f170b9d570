/*
 * Popup that shows why a login was refused: the user name, a localized reason looked up by its
 * number, and a time.
 */
using System;
using I2.Loc;
using UI;
using UnityEngine;

public class LoginErrDialog : Popup
{
    public UILabel LabelUsername;
    public UILabel LabelReason;
    public UILabel LabelTime;

    public class Parameter : PopupParameter
    {
        public string username;
        public long reason;
        public long timestamp;
    }

    public static void LoginErrLog(string msg)
    {
        Debug.Log("[Login] " + msg);
    }

    public override void OnShow(UIControler.UIParameter orgParam = null)
    {
        base.OnShow(orgParam);
        // Expects a Parameter; any other type gives null here, and the lines below dereference it.
        Parameter parameter = orgParam as Parameter;
        LabelUsername.text = parameter.username;
        // Reason 3, for example, is looked up under account_ban_reason_3.
        LabelReason.text = ScriptLocalization.Get("account_ban_reason_" + parameter.reason);
        // Reads the timestamp as Unix seconds and formats it in UTC, not in local time.
        LabelTime.text = DateTimeOffset.FromUnixTimeSeconds(parameter.timestamp).UtcDateTime.ToString("yyyy-MM-dd HH:mm");
    }
}
