/// <summary>
/// The game state behind the helper's special advice rows.
/// </summary>
public class TutorialHelperPayload
{
    private static TutorialHelperPayload _instance;

    public static TutorialHelperPayload Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new TutorialHelperPayload();
            }
            return _instance;
        }
    }

    public bool IsResourceCollectGuideShow()
    {
        return CityManager.inst.buildings.Exists(x => x.mType == "farm" || x.mType == "lumber_mill" || x.mType == "mine" || x.mType == "house");
    }

    public bool HasAvaliablePackage(AssistantMainInfo info)
    {
        return IAPStorePackagePayload.Instance.GetPackageByGroupId(info.gotoParam) != null;
    }

    public bool HasDailyIapGuide(AssistantMainInfo info)
    {
        return HasAvaliablePackage(info);
    }

    /// <summary>
    /// No anniversary champion event runs in this game's data.
    /// </summary>
    public bool IsAnniversaryChampionOpen(long internalId)
    {
        return false;
    }
}
