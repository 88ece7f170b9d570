/*
 * Fills the popup with the description and gold amount from its parameter. Confirming closes the
 * popup first and then calls the caller's action.
 */
using System;
using UI;

/// <summary>
/// Asks before spending gold; the confirm button runs the caller's event.
/// </summary>
public class GoldConsumePopup : Popup
{
    public class Parameter : PopupParameter
    {
        public Action confirmButtonClickEvent;
        public long lefttime;
        public int goldNum;
        public int freetime;
        public string description;
    }

    public UILabel descriptionLabel;
    public UILabel goldLabel;

    private Parameter _param;

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        _param = orgParam as Parameter;
        descriptionLabel.text = _param.description;
        goldLabel.text = _param.goldNum.ToString();
    }

    public void OnConfirmClick()
    {
        // The popup closes before the action runs. The action must be set, because it is called
        // without a null check.
        UIManager.inst.ClosePopup(ID);
        _param.confirmButtonClickEvent();
    }
}
