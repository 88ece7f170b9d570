/*
 * Two-step prelude button: the first click swaps the idle effect for the click effect, plays a
 * sound and shows focus, and every later click calls OnCloseHandler.
 */
using System;
using UnityEngine;

public class PreludeDlg : MonoBehaviour
{
	public GameObject normalEffect;

	public GameObject clickEffect;

	public GameObject focus;

	public Action OnCloseHandler;

	private bool clicked;

	public void OnUserClick()
	{
		if (!clicked)
		{
			clicked = true;
			Utils.SetActive(normalEffect.gameObject, false);
			Utils.SetActive(clickEffect.gameObject, true);
			AudioManager.Instance.PlaySound("sfx_opening_new_button", false);
			Utils.SetActive(focus, true);
		}
		else if (OnCloseHandler != null)
		{
			OnCloseHandler();
		}
	}
}
