/*
 * Plays a scripted sequence of NPC dialog lines. UpdateUI or SetData loads the lines into the
 * NpcDialogProxy singleton, shows the popup, starts looping bob tweens on both arrows and shows
 * the first line. Each click then advances one line. When the proxy runs out of lines, the popup
 * hides itself and calls OnCloseHandler.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PreludeDialogPopup : MonoBehaviour
{
	public NpcDialogItemRenderer left;

	public NpcDialogItemRenderer right;

	public GameObject arrow;

	public GameObject arrowLeft;

	private Dictionary<long, NpcDialogItemRenderer> _contents = new Dictionary<long, NpcDialogItemRenderer>();

	public Action OnCloseHandler;

	private void Awake()
	{
		// A line whose direction is neither 1 nor -1 hides both renderers.
		_contents.Add(1L, left);
		_contents.Add(-1L, right);
	}

	public void UpdateUI(List<PreludeConfiguration.PreludeDialogItemData> preludeDialogs)
	{
		NpcDialogProxy.Instance.SetUpByPrelude(preludeDialogs);
		base.gameObject.SetActive(true);
		iTween.MoveTo(arrow, Utils.Hash("easeType", iTween.EaseType.linear, "loopType", "loop", "time", 1f, "y", -141.6f, "islocal", true));
		iTween.MoveTo(arrowLeft, Utils.Hash("easeType", iTween.EaseType.linear, "loopType", "loop", "time", 1f, "y", -249f, "islocal", true));
		NextDialog();
	}

	public void SetData(List<string> contents)
	{
		NpcDialogProxy.Instance.Setup(contents);
		base.gameObject.SetActive(true);
		iTween.MoveTo(arrow, Utils.Hash("easeType", iTween.EaseType.linear, "loopType", "loop", "time", 1f, "y", -141.6f, "islocal", true));
		iTween.MoveTo(arrowLeft, Utils.Hash("easeType", iTween.EaseType.linear, "loopType", "loop", "time", 1f, "y", -249f, "islocal", true));
		NextDialog();
	}

	public void OnClickHandler()
	{
		NextDialog();
	}

	private void NextDialog()
	{
		NpcDialogProxy.NpcDialogData npcDialogData = NpcDialogProxy.Instance.Next();
		if (npcDialogData != null)
		{
			Dictionary<long, NpcDialogItemRenderer>.Enumerator enumerator = _contents.GetEnumerator();
			while (enumerator.MoveNext())
			{
				// Only the renderer matching the line's direction gets the data and is shown; the
				// other one is hidden.
				if (enumerator.Current.Key == npcDialogData.direction)
				{
					enumerator.Current.Value.SetData(npcDialogData);
					enumerator.Current.Value.gameObject.SetActive(true);
				}
				else
				{
					enumerator.Current.Value.gameObject.SetActive(false);
				}
			}
			return;
		}
		base.gameObject.SetActive(false);
		if (OnCloseHandler != null)
		{
			OnCloseHandler();
		}
	}
}
