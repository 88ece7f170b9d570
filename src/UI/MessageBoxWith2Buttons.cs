/*
 * A popup that keeps its whole parameter, fills four labels from it, and sends each button's
 * callback through one close-then-call path.
 */
using System;

namespace UI
{
    /// <summary>
    /// A message with yes and no buttons; each closes the box and then runs its callback.
    /// </summary>
    public class MessageBoxWith2Buttons : Popup
    {
        public enum Style
        {
            BlueRed
        }

        public class Parameter : PopupParameter
        {
            public string title;
            public string content;
            public string yes;
            public string no;
            public Action yesCallback;
            public Action noCallback;
            public Style style;
        }

        public UILabel title;
        public UILabel content;
        public UIButton yesButton;
        public UILabel yesLabel;
        public UIButton noButton;
        public UILabel noLabel;

        private Parameter _param;

        public override void OnShow(UIParameter orgParam = null)
        {
            base.OnShow(orgParam);
            // The parameter is kept as a whole; when it is missing, both buttons still close the
            // box but run no callback.
            _param = orgParam as Parameter;
            if (_param == null)
            {
                return;
            }
            title.text = _param.title;
            content.text = _param.content;
            yesLabel.text = _param.yes;
            noLabel.text = _param.no;
        }

        public void OnYesClick()
        {
            CloseWith(_param == null ? null : _param.yesCallback);
        }

        public void OnNoClick()
        {
            CloseWith(_param == null ? null : _param.noCallback);
        }

        /// <summary>
        /// Closing first means the popup stack no longer holds this box when the callback runs; if
        /// this was the last popup, the all-popups-closed event has already fired by then.
        /// </summary>
        private void CloseWith(Action callback)
        {
            UIManager.inst.ClosePopup(ID);
            if (callback != null)
            {
                callback();
            }
        }
    }
}
