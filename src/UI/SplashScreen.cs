/*
 * Callers push tip text and progress into the labels and reveal the start button when ready; the
 * callback reports the button's click and the event reports the hide.
 */
using System;
using UnityEngine;

namespace UI
{
    /// <summary>
    /// The loading screen: a tip, a progress bar and a start button that stays hidden until asked for.
    /// </summary>
    public class SplashScreen : MonoBehaviour
    {
        public UILabel tipLabel;
        public UISlider progressBar;
        public UIButton startGameButton;

        public Action onStartGameClickedCallback;

        public event Action onSplashScreenHide;

        void Awake()
        {
            // The start button starts hidden, so it appears only after ShowStartGameBtn.
            HideStartGameBtn();
        }

        public void SetProgress(string tip, float progress)
        {
            tipLabel.text = tip;
            progressBar.value = progress;
        }

        public void ShowStartGameBtn()
        {
            startGameButton.gameObject.SetActive(true);
        }

        public void HideStartGameBtn()
        {
            startGameButton.gameObject.SetActive(false);
        }

        public void OnStartGameClick()
        {
            if (onStartGameClickedCallback != null)
            {
                onStartGameClickedCallback();
            }
        }

        public void Hide()
        {
            // The object is deactivated before the event runs, so handlers find the splash screen
            // already gone.
            gameObject.SetActive(false);
            if (onSplashScreenHide != null)
            {
                onSplashScreenHide();
            }
        }
    }
}
