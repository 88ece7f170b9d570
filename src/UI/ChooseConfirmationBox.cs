/*
 * A popup that fills its title, content and centre button label from its parameter, and closes
 * itself by its popup ID when that button is clicked.
 */
namespace UI
{
    /// <summary>
    /// A confirmation box; its button closes it.
    /// </summary>
    public class ChooseConfirmationBox : Popup
    {
        public enum ButtonState
        {
            OK_CENTER
        }

        public class Parameter : PopupParameter
        {
            public string title;
            public string content;
            public string button1;
            public string button2;
            public ButtonState state;
        }

        public UILabel title;
        public UILabel content;
        public UIButton centerButton;
        public UILabel centerButtonLabel;

        public override void OnShow(UIParameter orgParam = null)
        {
            base.OnShow(orgParam);
            // Without a parameter of this type the labels keep whatever they showed before.
            Parameter param = orgParam as Parameter;
            if (param == null)
            {
                return;
            }
            title.text = param.title;
            content.text = param.content;
            centerButtonLabel.text = param.button1;
            // The centre button is shown only for OK_CENTER, the one state defined.
            centerButton.gameObject.SetActive(param.state == ButtonState.OK_CENTER);
        }

        public void OnCenterButtonClick()
        {
            UIManager.inst.ClosePopup(ID);
        }
    }
}
