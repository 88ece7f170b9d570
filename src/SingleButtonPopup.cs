using UI;

public class SingleButtonPopup : Popup
{
    public class Parameter : PopupParameter
    {
        public string title;
        public string description;
    }
}
