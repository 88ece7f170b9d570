/*
 * A tab button that swaps between selected and unselected objects, both of which show the same
 * label text.
 */
using System;
using UnityEngine;

public class TabItemRender : MonoBehaviour
{
	public GameObject selected;
	public GameObject unSelected;

	public UILabel selLable;
	public UILabel unSelLable;

	public Action<int> ClickedByTabIDEvent;

	private bool fromInnerClick;
	private bool select;

	private int tabId;

	public bool Select
	{
		get
		{
			return select;
		}
		// Setting true shows the selected look and raises ClickedByTabIDEvent with tabId, even if
		// the tab is already selected; setting false only changes the visuals.
		private set
		{
			select = value;

			if (value)
			{
				EnableSelect(true);

				if (null != ClickedByTabIDEvent)
				{
					ClickedByTabIDEvent(tabId);
				}
			}
			else
			{
				EnableSelect(false);
			}
		}
	}

	public void EnableSelect(bool enable)
	{
		selected.SetActive(enable);
		unSelected.SetActive(!enable);

		// Calling EnableSelect(false) directly also clears select without raising the event;
		// calling EnableSelect(true) directly changes only the visuals.
		if (!enable)
		{
			select = false;
		}
	}

	public void SetTabItem(int id, string locName)
	{
		tabId = id;
		SetName(locName);
		// A new tab starts deselected, and no event is raised.
		Select = false;
	}

	public void SetName(string locName)
	{
		selLable.text = unSelLable.text = locName;
	}

	public void OnTabClickedById()
	{
		Select = true;
	}

}
