/*
 * Reads the parameter on show, fetches the hero's config row by HeroTemplateId, and fills both
 * labels from translation terms built on that row's ID.
 */
using UI;

/// <summary>
/// One hero's detail: its name and description, by the hero's config id.
/// </summary>
public class HeroBookDetailPopup : Popup
{
    public class Parameter : PopupParameter
    {
        public long UserId;
        public long HeroTemplateId;
    }

    public UILabel heroName;
    public UILabel description;

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        ParliamentHeroInfo info = ConfigManager.inst.DB_ParliamentHero.GetByInternalId((orgParam as Parameter).HeroTemplateId);
        // A row whose ID is "h" reads the term "h_name" here and "h_description" below.
        heroName.text = Utils.XLAT(info.ID + "_name");
        description.text = Utils.XLAT(info.ID + "_description");
    }

    public void OnCloseHandler()
    {
        UIManager.inst.ClosePopup(ID);
    }
}
