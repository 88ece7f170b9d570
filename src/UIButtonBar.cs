using System;
using UnityEngine;

/// <summary>
/// A row of tab buttons: a tap selects its button, and the selection is handed to OnSelectedHandler.
/// </summary>
public class UIButtonBar : MonoBehaviour
{
    public UIButton[] buttons;
    public Action<int> OnSelectedHandler;
    private int _selectedIndex = -1;

    public int SelectedIndex
    {
        get { return _selectedIndex; }
        set
        {
            _selectedIndex = value;
            for (int i = 0; i < buttons.Length; i++)
            {
                buttons[i].isEnabled = i != value;
            }
            if (OnSelectedHandler != null)
            {
                OnSelectedHandler(value);
            }
        }
    }

    private void Awake()
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            int index = i;
            UIEventListener.Get(buttons[i].gameObject).onClick = delegate { SelectedIndex = index; };
        }
    }
}
