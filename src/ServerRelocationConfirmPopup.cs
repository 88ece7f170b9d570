public class ServerRelocationConfirmPopup : UI.Popup
{
    public class Parameter : UI.Popup.PopupParameter
    {
        public bool IsRepent;
    }
}
