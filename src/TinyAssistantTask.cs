/*
 * A base guidance step and a dialog-button step run inside the proxy's queue. Execute checks Data
 * and the step's condition, then runs ExecuteDefault, or finishes at once if either check fails.
 * By default, subclass-supplied hint data is wrapped in a LinkerPara as JSON and sent to
 * LinkerHub. Finish is guarded by isDestroy, so it takes effect once. It clears the hint, releases
 * subscriptions and advances the proxy. The UI step opens its dialog if needed, polls each second
 * until it exists, then marks the named child and finishes on click or window clear.
 */
using System;
using UnityEngine;
using Data;
using UI;



public class TinyAssistantTask
{
    /// <summary>
    /// Set by Dipose; makes later Finish calls return immediately.
    /// </summary>
    protected bool isDestroy = false;
    public TinyAssistantData Data
    {
        get;
        set;
    }

    protected virtual bool GetConditionalIsSatisfaction()
    {
        return true;
    }

    public void Execute()
    {
        if (Data == null)
        {
            Finish();
            return;
        }
        if (!GetConditionalIsSatisfaction())
        {
            Finish();
            return;
        }
        ExecuteDefault();
    }

    protected virtual void ExecuteDefault()
    {
        var hub_data = GetLinkHudData();
        if (hub_data != null)
        {
            if (!string.IsNullOrEmpty(LinkHubClassName()))
            {
                LinkerPara para = new LinkerPara();
                para.classname = LinkHubClassName();
                para.content = Utils.Object2Json(hub_data);
                LinkerHub.Instance.Distribute(Utils.Object2Json(para));
            }
        }
        else
        {
            // Nothing to show means the step ends and the proxy moves on.
            Finish();
        }
    }

    public void Finish()
    {
        if (isDestroy)
        {
            return;
        }
        // The hint is cleared before Next so the next step's hint is not removed by this one.
        LinkerHub.Instance.DisposeHintAnyway();
        Dipose();
        TinyAssistantProxy.Instance.Next();
    }

    protected virtual LPBase GetLinkHudData()
    {
        return null;
    }

    protected virtual string LinkHubClassName()
    {
        return string.Empty;
    }

    protected virtual void DiposeExtraData()
    {
        
    }
    public void Dipose()
    {
        isDestroy = true;
        DiposeExtraData();
    }

}

public class TinyAssistantUITask : TinyAssistantTask
{
    private UIButton _button;
    private EventDelegate _handler;

    protected override string LinkHubClassName()
    {
        return "LPDialog";
    }

    protected override void ExecuteDefault()
    {
        // Param1 is the dialog path and Param2 the name of the child to highlight.
        LPDialog hub_data = new LPDialog() { dType = Data.Param1 };
        if (!UIManager.inst.IsDlgExist(Data.Param1))
        {
            if (hub_data != null)
            {
                LinkerPara para = new LinkerPara();
                para.classname = LinkHubClassName();
                para.content = Utils.Object2Json(hub_data);
                LinkerHub.Instance.Distribute(Utils.Object2Json(para));
            
            }
            // The dialog may open later, so OnProcess is polled every second until it appears.
            Oscillator.Instance.secondEvent += OnProcess;
        }
        else
        {
            // The argument is unused; the dialog is already open, so the button is hooked at once.
            OnProcess(0);
        }

        UIManager.inst.OnWindowClear += OnWindowClear;
    }

    protected override bool GetConditionalIsSatisfaction()
    {
        // The alliance dialog step is skipped when allianceId is below 1.
        switch (Data.Param1)
        {
            case "Alliance/AllianceDlg":
                if (PlayerData.inst.allianceId < 1)
                {
                    return false;
                }
                break;
        }
        return true;
    }

    private void OnWindowClear()
    {
        Finish();
    }

    private void OnProcess(int time)
    {
        if (UIManager.inst.IsDlgExist(Data.Param1))
            if (!string.IsNullOrEmpty(Data.Param2))
            {
                // Polling stops only once the dialog exists and a child name is given.
                Oscillator.Instance.secondEvent -= OnProcess;
                Dialog dlg = UIManager.inst.GetDlg<Dialog>(Data.Param1);
                if (dlg != null)
                {
                    GameObject button = Utils.FindChild(dlg.gameObject, Data.Param2);
                    if (button != null)
                    {
                        LinkerHub.Instance.MountHint(button.transform);
                        _button = button.GetComponent<UIButton>();
                        if (_button == null)
                        {
                            // The named child may be a container, so the first UIButton beneath it
                            // is used.
                            _button = button.GetComponentInChildren<UIButton>();
                        }

                        if (_button != null && _button.onClick != null)
                        {
                            if (_handler == null)
                            {
                                _handler = new EventDelegate(OnClick);
                            }
                            // The Contains check keeps repeated OnProcess calls from adding the
                            // click handler twice.
                            if (!_button.onClick.Contains(_handler))
                            {
                                _button.onClick.Add(_handler);
                            }
                        }
                    }
                }
            }
    }

    private void OnClick()
    {
        Finish();
    }

    protected override void DiposeExtraData()
    {
        // Every subscription made in ExecuteDefault and OnProcess is removed here so a finished
        // step no longer reacts to timer, window or click events.
        Oscillator.Instance.secondEvent -= OnProcess;
        UIManager.inst.OnWindowClear -= OnWindowClear;
        if (_button != null)
        {
            EventDelegate.Remove(_button.onClick, OnClick);
        }
    }

    protected override LPBase GetLinkHudData()
    {
        LPBase data = null;
        data = new LPDialog() { dType = Data.Param1 };
        // No hint data is needed when the path is already open as a pop-up or dialog.
        if (UIManager.inst.IsPopupExist(Data.Param1) || UIManager.inst.IsDlgExist(Data.Param1))
        {
            return null;
        }
        return data;
    }
}
