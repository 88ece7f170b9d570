/*
 * The parameter's texts fill the labels, and its callback is kept for the click.
 */
using System;

namespace UI
{
    /// <summary>
    /// A message with one button, which closes the box and then runs its callback.
    /// </summary>
    public class MessageBoxWith1Button : Popup
    {
        public class Parameter : PopupParameter
        {
            public string Title;
            public string Content;
            public string Okay;
            public Action OkayCallback;
        }

        public UILabel title;
        public UILabel content;
        public UIButton okayButton;
        public UILabel okayLabel;

        private Action _okayCallback;

        public override void OnShow(UIParameter orgParam = null)
        {
            base.OnShow(orgParam);
            Parameter param = orgParam as Parameter;
            // A missing or mistyped parameter leaves both the labels and the kept callback
            // unchanged.
            if (param == null)
            {
                return;
            }
            title.text = param.Title;
            content.text = param.Content;
            okayLabel.text = param.Okay;
            _okayCallback = param.OkayCallback;
        }

        public void OnOkayClick()
        {
            // The popup is closed before the callback runs, so a callback that opens another popup
            // or message box does so after this one has left the popup stack.
            UIManager.inst.ClosePopup(ID);
            if (_okayCallback != null)
            {
                _okayCallback();
            }
        }
    }
}
