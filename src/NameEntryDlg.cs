using System;
using UnityEngine;

/// <summary>
/// Asks a new lord for a name; the callback runs when it closes.
/// </summary>
public class NameEntryDlg : MonoBehaviour
{
    private Action _onClose;

    public void Show(Action onClose)
    {
        _onClose = onClose;
        gameObject.SetActive(true);
    }

    public void Close()
    {
        gameObject.SetActive(false);
        if (_onClose != null)
        {
            _onClose();
        }
    }
}
