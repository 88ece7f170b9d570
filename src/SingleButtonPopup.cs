/*
 * Popup that shows a title and description from its Parameter and closes when its single button is
 * clicked.
 */
using UI;

public class SingleButtonPopup : Popup
{
    public class Parameter : PopupParameter
    {
        public string title;
        public string description;
    }

    public UILabel title;
    public UILabel description;
    public UIButton button;

    public override void OnShow(UIParameter orgParam = null)
    {
        base.OnShow(orgParam);
        Parameter param = orgParam as Parameter;
        // Without a Parameter the labels keep whatever text they already held.
        if (param != null)
        {
            title.text = param.title;
            description.text = param.description;
        }
    }

    public void OnButtonClick()
    {
        UIManager.inst.ClosePopup(ID);
    }
}
