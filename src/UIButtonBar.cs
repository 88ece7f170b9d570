/*
 * A row of buttons acting as tabs: clicking one makes it the selected index, which disables that
 * button, enables the others and reports the index to OnSelectedHandler.
 */
using System;
using UnityEngine;

public class UIButtonBar : MonoBehaviour
{
    public UIButton[] buttons;

    public Action<int> OnSelectedHandler;

    /// <summary>
    /// -1 means nothing is selected, so all buttons keep their start state until the first click or
    /// assignment.
    /// </summary>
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

    private void Start()
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            // A fresh copy on each pass, so each click handler keeps its own index rather than the
            // loop's final value.
            int index = i;
            EventDelegate.Add(buttons[i].onClick, delegate { SelectedIndex = index; });
        }
    }
}
