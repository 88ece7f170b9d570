/*
 * Opens the popup named in Param1 unless it is already open, then checks once a second for the
 * child named Param2 under the UI root; it mounts the link hint there and finishes on that
 * button's click or when all dialogs are cleared.
 */
using UnityEngine;
using UI;

public class TinyAssistantPopupUITask : TinyAssistantTask
{
    private UIButton _button;

    protected override void ExecuteDefault()
    {
        if (!UIManager.inst.IsPopupExist(Data.Param1))
        {
            UIManager.inst.OpenPopup(Data.Param1, Data.UIParameter);
        }
        Oscillator.Instance.secondEvent += OnProcess;
        UIManager.inst.OnWindowClear += Finish;
    }

    private void OnProcess(int time)
    {
        GameObject button = UIManager.inst.IsPopupExist(Data.Param1) ? Utils.FindChild(UIManager.inst.gameObject, Data.Param2) : null;
        if (button != null)
        {
            Oscillator.Instance.secondEvent -= OnProcess;
            LinkerHub.Instance.MountHint(button.transform);
            _button = button.GetComponentInChildren<UIButton>();
            EventDelegate.Add(_button.onClick, Finish);
        }
    }

    /// <summary>
    /// Removes every subscription made above, so a disposed task is not finished again by a later
    /// tick, click or window clear.
    /// </summary>
    protected override void DiposeExtraData()
    {
        Oscillator.Instance.secondEvent -= OnProcess;
        UIManager.inst.OnWindowClear -= Finish;
        if (_button != null)
        {
            EventDelegate.Remove(_button.onClick, Finish);
        }
    }
}
