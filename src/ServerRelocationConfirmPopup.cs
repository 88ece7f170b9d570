/*
 * Confirms a return to the player's previous world. On show it fills the message and the confirm
 * label with the last world id and wires both buttons; on hide it unwires them. Confirm sends the
 * go-back request only in repent mode, and the reply closes the popup and toasts the player's new
 * world id.
 */
using UI;
using UnityEngine;

public class ServerRelocationConfirmPopup : Popup
{
    public class Parameter : Popup.PopupParameter
    {
        public bool IsRepent;
    }

    public UILabel LabelContent;
    public UIButton ButtonConfirm;
    public UILabel LabelButtonConfirm;
    public UIButton ButtonCancel;

    private bool isRepent;

    public override void OnShow(UIControler.UIParameter orgParam = null)
    {
        base.OnShow(orgParam);
        Parameter param = orgParam as Parameter;
        // Without a Parameter of this type the popup is not in repent mode, and confirming then
        // does nothing.
        isRepent = param != null && param.IsRepent;

        LabelContent.text = Utils.XLAT("event_repent_relocate_buff_disappear");
        LabelButtonConfirm.text = Utils.XLAT("event_relocate_return_to_button", "0", "#" + PlayerData.inst.userData.LastWorldID);

        UIEventListener.Get(ButtonConfirm.gameObject).onClick = OnConfirmClick;
        UIEventListener.Get(ButtonCancel.gameObject).onClick = OnCancelClick;
    }

    public override void OnHide(UIControler.UIParameter orgParam = null)
    {
        base.OnHide(orgParam);
        // Clearing the handlers keeps clicks from reaching this popup once it is hidden; OnShow
        // sets them again.
        UIEventListener.Get(ButtonConfirm.gameObject).onClick = null;
        UIEventListener.Get(ButtonCancel.gameObject).onClick = null;
    }

    private void OnConfirmClick(GameObject go)
    {
        if (isRepent)
        {
            ServerRelocationManager.Instance.RequestGoBack(OnGoBack);
        }
    }

    private void OnGoBack()
    {
        UIManager.inst.ClosePopup(ID);
        UIManager.inst.toast.Show(Utils.XLAT("toast_event_relocate_return_success", "0", "#" + PlayerData.inst.userData.world_id));
    }

    private void OnCancelClick(GameObject go)
    {
        UIManager.inst.ClosePopup(ID);
    }
}
