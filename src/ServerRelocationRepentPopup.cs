/*
 * Offers to send the player back to their previous kingdom. On show it labels the confirm button
 * with the last world id and lists the four going-back conditions as achieved or not. It also
 * wires the two buttons and starts a per-second countdown to the go-back deadline. OnHide undoes
 * the button wiring and the tick subscription, so each show adds one handler and each hide removes
 * it. Confirming re-checks the deadline and the conditions, then replaces this popup with the
 * confirmation popup in repent mode.
 */
using UI;
using System;
using UnityEngine;

public class ServerRelocationRepentPopup : Popup
{
    public UILabel LabelTime;
    public UILabel LabelCondition;
    public UIButton ButtonConfirm;
    public UILabel LabelButtonConfirm;
    public UIButton ButtonCancel;

    public override void OnShow(UIControler.UIParameter orgParam = null)
    {
        base.OnShow(orgParam);

        LabelButtonConfirm.text = Utils.XLAT("event_relocate_return_to_button", "0", "#" + PlayerData.inst.userData.LastWorldID);

        bool noAlliance = ServerRelocationManager.Instance.CheckAlliance();
        bool inOwnKingdom = ServerRelocationManager.Instance.CheckKingdom();
        bool noMarches = ServerRelocationManager.Instance.CheckMarch();
        bool noAuctionHold = ServerRelocationManager.Instance.CheckAuction();
        LabelCondition.text = Utils.XLAT("event_relocate_no_alliance_now_name",
            "0", noAlliance ? Utils.XLAT("event_relocate_confirm_achieved_status") : Utils.XLAT("event_relocate_confirm_not_achieved_status"),
            "1", inOwnKingdom ? Utils.XLAT("event_relocate_confirm_achieved_status") : Utils.XLAT("event_relocate_confirm_not_achieved_status"),
            "2", noMarches ? Utils.XLAT("event_relocate_confirm_achieved_status") : Utils.XLAT("event_relocate_confirm_not_achieved_status"),
            "3", noAuctionHold ? Utils.XLAT("event_relocate_confirm_achieved_status") : Utils.XLAT("event_relocate_confirm_not_achieved_status"));

        UIEventListener.Get(ButtonConfirm.gameObject).onClick = OnConfirmClick;
        UIEventListener.Get(ButtonCancel.gameObject).onClick = OnCancelClick;

        Oscillator.Instance.secondEvent += OnSecond;

        // Fills the time label right away instead of waiting for the first tick.
        OnSecond(0);
    }

    public override void OnHide(UIControler.UIParameter orgParam = null)
    {
        base.OnHide(orgParam);
        UIEventListener.Get(ButtonConfirm.gameObject).onClick = null;
        UIEventListener.Get(ButtonCancel.gameObject).onClick = null;

        // Unsubscribes only while the tick source reports itself available.
        if (Oscillator.IsAvailable)
        {
            Oscillator.Instance.secondEvent -= OnSecond;
        }
    }
    
    public void OnCloseBtnClicked()
    {
        UIManager.inst.ClosePopup(ID);
    }

    private void OnConfirmClick(GameObject go)
    {
        long repentTime = ServerRelocationManager.Instance.GetRepentTime();
        if(repentTime <= 0){
            return;
        }

        // A failed condition has already shown its alert, so the popup just stays open.
        if (!ServerRelocationManager.Instance.CheckRepentConditions())
        {
            return;
        }

        UIManager.inst.ClosePopup(ID);
        UIManager.inst.OpenPopup("Activity/Relocation/ServerRelocationConfirmPopup",
            new ServerRelocationConfirmPopup.Parameter(){IsRepent = true});
    }

    private void OnCancelClick(GameObject go)
    {
        UIManager.inst.ClosePopup(ID);
    }

    private void OnSecond(int second)
    {
        // Clamped at zero, so a passed deadline shows zero time. Once it reaches zero, the confirm
        // button is disabled.
        long leftTime = Math.Max(0, ServerRelocationManager.Instance.GetRepentTime() - NetServerTime.inst.ServerTimestamp);
        LabelTime.text = Utils.XLAT("event_relocate_return_time_status") + Utils.FormatTime(leftTime, true, false, true);
        if (leftTime <= 0)
        {
            ButtonConfirm.isEnabled = false;
        }
    }
}
