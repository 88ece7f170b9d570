/*
 * Shows queued one-line toast messages one at a time. Show enqueues a message. Update starts the
 * AnimateIn coroutine whenever none is running, the queue is not empty and the game is not in
 * loading mode. The coroutine clears m_Item and m_Coroutine when it finishes, which lets the next
 * item start.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OverlayToast : MonoBehaviour
{
	private class ToastItem
	{
		public string content;

		public float duration;

		public Action onclose;
	}

	public int m_BackgroundWidth = 2730;

	public UISprite m_Background;

	public UILabel m_Content;

	private Queue<ToastItem> m_Queue = new Queue<ToastItem>();

	private IEnumerator m_Coroutine;

	private ToastItem m_Item;

	private void Start()
	{
		m_Background.gameObject.SetActive(false);
	}

	/// <summary>
	/// With clear set, pending toasts are dropped and the toast on screen is stopped, its onclose
	/// still being called, before this one is queued.
	/// </summary>
	public void Show(string content, Action onclose = null, float duration = 3f, bool clear = false)
	{
		if (clear)
		{
			m_Queue.Clear();
			if (m_Coroutine != null)
			{
				StopCoroutine(m_Coroutine);
				m_Coroutine = null;
			}
			if (m_Item != null && m_Item.onclose != null)
			{
				m_Item.onclose();
			}
			m_Item = null;
		}
		ToastItem toastItem = new ToastItem();
		toastItem.content = content;
		toastItem.duration = duration;
		toastItem.onclose = onclose;
		m_Queue.Enqueue(toastItem);
	}

	private void Update()
	{
		if (m_Coroutine == null && m_Queue.Count > 0 && GameEngine.Instance.CurrentGameMode != GameEngine.GameMode.LoadingMode)
		{
			m_Item = m_Queue.Dequeue();
			StartCoroutine(m_Coroutine = AnimateIn());
		}
	}

	private IEnumerator AnimateIn()
	{
		m_Background.gameObject.SetActive(true);
		m_Content.text = m_Item.content;
		m_Content.alpha = 0f;
		// Each fade advances t by three times the unscaled frame time, so it lasts about a third
		// of a second whatever Time.timeScale is; the hold below uses WaitForSeconds, which
		// follows scaled time.
		for (float t = 0f; t < 1f; t += Time.unscaledDeltaTime * 3f)
		{
			m_Background.alpha = Mathf.Lerp(0f, 1f, t);
			m_Background.width = (int)Mathf.Lerp(0f, m_BackgroundWidth, t);
			yield return null;
		}
		m_Background.alpha = 1f;
		m_Background.width = m_BackgroundWidth;
		for (float t = 0f; t < 1f; t += Time.unscaledDeltaTime * 3f)
		{
			m_Content.alpha = Mathf.Lerp(0f, 1f, t);
			yield return null;
		}
		m_Background.alpha = 1f;
		m_Content.alpha = 1f;
		yield return new WaitForSeconds(m_Item.duration);
		for (float t = 0f; t < 1f; t += Time.unscaledDeltaTime * 3f)
		{
			m_Background.alpha = Mathf.Lerp(1f, 0f, t);
			yield return null;
		}
		m_Background.gameObject.SetActive(false);
		if (m_Item.onclose != null)
		{
			m_Item.onclose();
		}
		m_Item = null;
		m_Coroutine = null;
	}
}
