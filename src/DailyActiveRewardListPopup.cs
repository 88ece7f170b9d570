using System;
using UI;

public class DailyActiveRewardListPopup : Popup
{
    public class Parameter : PopupParameter
    {
        public long reward_id;
        public Action onCloseHandler;
    }
}
