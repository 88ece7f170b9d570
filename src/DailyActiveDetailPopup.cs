using System;
using UI;

/// <summary>
/// One daily activity's detail from its config row: its name, the points each step of progress
/// gives, and the day's cap.
/// </summary>
public class DailyActiveDetailPopup : Popup
{
    public class Parameter : PopupParameter
    {
        public long activy_id;
        public Action onCloseHandler;
    }

    public UILabel title;
    public UILabel description;
    private Action onCloseHandler;

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        Parameter param = orgParam as Parameter;
        onCloseHandler = param.onCloseHandler;
        DailyActivyInfo info = ConfigManager.inst.DB_DailyActivies.GetDailyActivyInfo(param.activy_id);
        title.text = info.Name;
        description.text = Utils.XLAT("tavern_daily_activity_points_description", 0, info.Score, 1, info.Value, 2, info.MaxScore);
    }

    public override void OnHide(UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);
        if (onCloseHandler != null)
        {
            onCloseHandler();
        }
    }

    public void OnCloseHandler()
    {
        UIManager.inst.ClosePopup(ID);
    }
}
