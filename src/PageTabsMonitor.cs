/*
 * Turns an array of buttons into tabs: clicking a tab disables that button, enables the others and
 * reports the tab's index.
 */
using System;
using UnityEngine;

public class PageTabsMonitor : MonoBehaviour
{
    public UIButton[] tabs;

    public Action<int> onTabSelected;

    private void Start()
    {
        for (int i = 0; i < tabs.Length; i++)
        {
            // Copies the loop variable so that each click handler keeps its own index; without the
            // copy every handler would see the final value of i.
            int index = i;
            EventDelegate.Add(tabs[i].onClick, delegate { SetCurrentTab(index, true); });
        }
    }

    public void SetCurrentTab(int index, bool notify)
    {
        for (int i = 0; i < tabs.Length; i++)
        {
            // The selected tab is shown by disabling its button, so it can't be clicked again
            // while it is selected.
            tabs[i].isEnabled = i != index;
        }
        if (notify && onTabSelected != null)
        {
            onTabSelected(index);
        }
    }
}
