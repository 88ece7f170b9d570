/*
 * Declares a popup type whose nested SetType enum has only the value All.
 */
using UI;

public class DoubleButtonPopup : Popup
{
    public enum SetType
    {
        All
    }
}
