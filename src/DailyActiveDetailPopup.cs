using System;
using UI;

public class DailyActiveDetailPopup : Popup
{
    public class Parameter : PopupParameter
    {
        public long activy_id;
        public Action onCloseHandler;
    }
}
