/*
 * Popup type whose parameter carries only the level to show.
 */
using UI;

public class DragonLevelUpPopup : Popup
{
    public class Parameter : PopupParameter
    {
        public int level;
    }
}
