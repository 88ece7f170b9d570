/*
 * Fills title, content and centre button label from its parameter and shows the centre button only
 * for OK_CENTER; the centre and close buttons each map to their own callback.
 */
using System;

namespace UI
{
    /// <summary>
    /// A network error box shown as a system blocker; a button hides it before running its callback.
    /// </summary>
    public class NetErrorBlocker : SystemBlocker
    {
        public enum ButtonState
        {
            OK_CENTER
        }

        public class Parameter : SystemBlockerParameter
        {
            public string title;
            public string content;
            public string button1;
            public string button2;
            public ButtonState state;
            public Action onButton1;
            public Action onButton2;
            public Action onClose;
        }

        public UILabel title;
        public UILabel content;
        public UIButton centerButton;
        public UILabel centerButtonLabel;
        public UIButton closeButton;

        /// <summary>
        /// Kept so the click handlers can reach the callbacks; each OnShow replaces it, so when
        /// UIManager shows the reused blocker again, the newest callbacks win.
        /// </summary>
        private Parameter _param;

        public override void OnShow(UIParameter orgParam = null)
        {
            base.OnShow(orgParam);
            _param = orgParam as Parameter;
            if (_param == null)
            {
                return;
            }
            title.text = _param.title;
            content.text = _param.content;
            centerButtonLabel.text = _param.button1;
            centerButton.gameObject.SetActive(_param.state == ButtonState.OK_CENTER);
        }

        public void OnCenterButtonClick()
        {
            Hide(_param == null ? null : _param.onButton1);
        }

        public void OnCloseButtonClick()
        {
            Hide(_param == null ? null : _param.onClose);
        }

        private void Hide(Action callback)
        {
            // Hides by the fixed name "NetErrorBlocker", the name UIManager.ShowNetErrorBox spawns
            // and registers it under; HideSystemBlocker returns early if it is already hidden, and
            // the callback still runs afterwards.
            UIManager.inst.HideSystemBlocker("NetErrorBlocker");
            if (callback != null)
            {
                callback();
            }
        }
    }
}
