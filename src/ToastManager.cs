/*
 * Toasts wait in a queue as three-string arrays of icon name, title and content; Update shows the
 * next one once the current one's time is up, and hides the panel when the queue is empty.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows basic toasts (icon, title, content) one after another, each for its duration.
/// </summary>
public class ToastManager : MonoBehaviour
{
    public GameObject panel;
    public UISprite icon;
    public UILabel title;
    public UILabel content;
    public float duration = 3f;

    private Queue<string[]> _queue = new Queue<string[]>();
    private float _endTime;

    public void AddBasicToast(string iconName, string titleText, string contentText)
    {
        _queue.Enqueue(new string[] { iconName, titleText, contentText });
    }

    private void Update()
    {
        // While a toast is still up nothing changes and new toasts wait; with duration 3, a toast
        // shown at time 10 stays until 13.
        if (Time.time < _endTime)
        {
            return;
        }
        if (_queue.Count == 0)
        {
            panel.SetActive(false);
            return;
        }
        string[] toast = _queue.Dequeue();
        icon.spriteName = toast[0];
        title.text = toast[1];
        content.text = toast[2];
        panel.SetActive(true);
        _endTime = Time.time + duration;
    }
}
