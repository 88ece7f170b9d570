/*
 * Popup type whose parameter names the bag and the forged equipment item id.
 */
using UI;

public class EquipmentForgeSuccessfullyPopup : Popup
{
    public class Parameter : PopupParameter
    {
        public BagType bagType;
        public long equipmenItemID;
    }
}
