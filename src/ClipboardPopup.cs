/*************
 * 复制粘贴弹窗
 ************/

using System.Collections;
using UnityEngine;
using UI;
using I2.Loc;


public class ClipboardPopup : Popup
{
    public class Parameter : PopupParameter
    {
        public bool reportAble;
        public long uid;
        public string str;
        public string sourceText;
        public string machineTargetText;
        public string targetLanguage;
        public string sourceLanguage;
    }

    /// <summary>
    /// Copies of the parameter fields are kept on the popup, so the report confirmation callbacks
    /// can still read them after the popup has closed.
    /// </summary>
    long targetUid;
    string targetStr;
    bool reportAble;
    string sourceText;
    string machineTargetText;
    string sourceLanguage;
    string targetLanguage;


    public GameObject reportRoot;
    public UIGrid buttonContainer;
    public GameObject reportTranslateBtn;

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);

        // With a null parameter, the values from the previous show are kept.
        if (orgParam != null)
        {
            targetStr = (orgParam as Parameter).str;
            targetUid = (orgParam as Parameter).uid;
            reportAble = (orgParam as Parameter).reportAble;
            sourceText = (orgParam as Parameter).sourceText;
            machineTargetText = (orgParam as Parameter).machineTargetText;
            sourceLanguage = (orgParam as Parameter).sourceLanguage;
            targetLanguage = (orgParam as Parameter).targetLanguage;
        }

        UpdateUI();
    }

    protected void UpdateUI()
    {
        reportRoot.SetActive(false);
        // The translation report button appears only when a machine translation was supplied, and
        // the grid is repositioned after that visibility change.
        reportTranslateBtn.SetActive(!string.IsNullOrEmpty(machineTargetText));
        buttonContainer.repositionNow = true;
        buttonContainer.Reposition();
    }

    public void OnCopyBtnClick()
    {
        Utils.SetClipboardText(targetStr);

        UIManager.inst.ClosePopup(ID);
    }

    public void OnReportBtnClicked()
    {
        string title = ScriptLocalization.Get("id_uppercase_report", true);
        string text = ScriptLocalization.Get("player_profile_avatar_report_confirm_description", true);
        MessageBoxWith1Button.Parameter param = new MessageBoxWith1Button.Parameter();
        param.Title = title;
        param.Content = text;
        param.Okay = ScriptLocalization.Get("id_uppercase_confirm", true);
        // The popup closes at once. The report itself is sent only if the player confirms in the
        // message box.
        param.OkayCallback = OnConfirmReportIcon;
        UIManager.inst.OpenPopup("MessageBoxWith1Button", param);

        UIManager.inst.ClosePopup(ID);
    }
    
    public void OnReportTranslateBtnClicked()
    {
        MessageBoxWith2Buttons.Parameter param = new MessageBoxWith2Buttons.Parameter();
        param.title = ScriptLocalization.Get("chat_uppercase_translation_correction", true);
        param.content = ScriptLocalization.Get("chat_translation_correction_description", true);
        param.yes = ScriptLocalization.Get("id_uppercase_yes", true);
        param.no = ScriptLocalization.Get("id_uppercase_no", true);
        param.yesCallback = OnConfirmReportTranslate;
        param.noCallback = null;
        UIManager.inst.OpenPopup("MessageBoxWith2Buttons", param);
        
        UIManager.inst.ClosePopup(ID);
    }

    protected void OnConfirmReportIcon()
    {
        Hashtable postData = new Hashtable();

            postData.Add("report_uid", targetUid);
 

        RequestManager.inst.SendRequest("Player:reportIcon", postData, OnReportCallback, true);
    }
     
    protected void OnConfirmReportTranslate()
    {
        // The arguments are passed in this order: machine text, source text, target language,
        // source language, then the player's own uid as text.
        NLPTrans.NLPUtils.Instance.ReportTranslateAsyc(machineTargetText, sourceText, targetLanguage, sourceLanguage, PlayerData.inst.uid.ToString(), OnReportTranslateResout);
    }

    void OnReportTranslateResout(bool ret)
    {
        if (ret)
        {
            // Only success shows a toast; a failed report gives no feedback.
            UIManager.inst.toast.Show(Utils.XLAT("toast_chat_translation_correction_success"), null, 3f, false);
        }
    }

    protected void OnReportCallback(bool result, object data)
    {
        if (result)
        {
            //show toast
            UIManager.inst.toast.Show(ScriptLocalization.Get("toast_avatar_report_success", true), null, 3f, true);
        }

        // The popup is closed whatever the result.
        OnCloseBtnClick();
    }

    public void OnCloseBtnClick()
    {
        UIManager.inst.ClosePopup(ID);
    }
}
