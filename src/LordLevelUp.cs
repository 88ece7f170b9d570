/*
 * Popup whose parameter carries the level that a level-up shows.
 */
using UI;

public class LordLevelUp : Popup
{
    public class Parameter : PopupParameter
    {
        public int level;
    }
}
