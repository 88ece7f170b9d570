/*
 * Shows help text looked up by id. The title comes from the id plus "_title", and the description
 * from the id plus "_description", filled with the parameter's values.
 */
using System.Collections.Generic;
using UI;

public class HelpPopup : Popup
{
    public UILabel title;
    public UILabel content;

    public override void OnShow(UIControler.UIParameter orgParam = null)
    {
        base.OnShow(orgParam);
        // A parameter of any other type becomes null, and the lookups below then throw.
        Parameter param = orgParam as Parameter;
        title.text = I2.Loc.ScriptLocalization.Get(param.id + "_title", true);
        content.text = I2.Loc.ScriptLocalization.GetWithPara(param.id + "_description", param.descParam, true);
    }

    public void OnCloseBtnClicked()
    {
        UIManager.inst.ClosePopup(ID);
    }

    public class Parameter : PopupParameter
    {
        public string id;
        public Dictionary<string, string> descParam;
    }
}
