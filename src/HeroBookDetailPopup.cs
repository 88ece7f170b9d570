using UI;

public class HeroBookDetailPopup : Popup
{
    public class Parameter : PopupParameter
    {
        public long UserId;
        public long HeroTemplateId;
    }
}
