/*
 * Confirmation dialog: the title and description are set through write-only properties, Show
 * activates it, and either button raises its event and hides it.
 */
#region

using System;
using UI;
using UnityEngine;

#endregion

public class PopupConfirmDialog : MonoBehaviour {
    public event Action onCloseButtonClick;
    public event Action onOkeyButtonClick;

    public UILabel LB_Title;
    public UILabel LB_Description;

    public string TEXT_title {
        set {
            if (LB_Title != null) {
                LB_Title.text = value;
            }
        }
    }

    public string TEXT_Description {
        set {
            if (LB_Description != null) {
                LB_Description.text = value;
            }
        }
    }

    public void Show() {
        gameObject.SetActive(true);
    }

    public void OnCloseButtonClick() {
        // Both events are cleared only when this button had a handler; clicking close with only
        // onOkeyButtonClick set leaves that handler attached. The dialog hides either way.
        if (onCloseButtonClick != null) {
            onCloseButtonClick();
            Dispose();
        }
        gameObject.SetActive(false);
    }

    public void OnOkeyButtonClick() {
        if (onOkeyButtonClick != null) {
            onOkeyButtonClick();
            Dispose();
        }
        gameObject.SetActive(false);
    }

    public void Dispose() {
        onCloseButtonClick = null;
        onOkeyButtonClick = null;
    }
}
