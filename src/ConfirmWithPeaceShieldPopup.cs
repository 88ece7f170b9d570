/*
 * Carries what the popup shows and does: a DoubleButtonPopup layout type, a title, a description,
 * two button labels and one action for each button's click.
 */
using System;
using UI;

public class ConfirmWithPeaceShieldPopup : Popup
{
    public class Parameter : PopupParameter
    {
        public DoubleButtonPopup.SetType setType;
        public string title;
        public string description;
        public string leftButtonText;
        public string rightButtonText;
        public Action leftButtonClickEvent;
        public Action rightButtonClickEvent;
    }
}
