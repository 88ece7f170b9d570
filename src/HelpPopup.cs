using System.Collections.Generic;
using UI;

public class HelpPopup : Popup
{
    public class Parameter : PopupParameter
    {
        public string id;
        public Dictionary<string, string> descParam;
    }
}
