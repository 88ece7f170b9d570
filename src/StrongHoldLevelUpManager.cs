/// <summary>
/// Lazily created singleton. Once Initialize subscribes it to the city's building-upgrade event, it
/// reacts to a stronghold upgrade reported with hasjob false by fetching IAP packages from the
/// server. The fetch callback then decodes them and opens the stronghold level-up dialog, and
/// Dispose removes the subscription.
/// </summary>
public class StrongHoldLevelUpManager
{
    private static StrongHoldLevelUpManager _instance;
    public static StrongHoldLevelUpManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new StrongHoldLevelUpManager();
            }
            return _instance;
        }
    }

    private void OnUpgradeBuilding(CityManager.BuildingItem buildingItem, bool hasjob)
    {
        if (!hasjob && buildingItem.mType == "stronghold")
        {
            // The dialog opens only from the load callback, so packages are decoded before its
            // rows are built.
            MessageHub.inst.GetPortByAction("Player:getIapPackage").SendLoader(null, OnLoadCallBack, true, false);
        }
    }

    private void OnLoadCallBack(bool ret, object data)
    {
        // Levels 3 and below never get the level-up dialog, even though the fetch still happens.
        // A failed fetch keeps the packages already known.
        if(PlayerData.inst.CityData.mStronghold.mLevel > 3)
        {
            if (ret)
                IAPStorePackagePayload.Instance.Decode(data);
            UI.UIManager.inst.OpenDlg("StrongholdLevelUp/StrongholdLevelUp", null, true, true, true);
        }
    }

    public void Initialize()
    {
        CityManager.inst.onUpgradeBuilding += OnUpgradeBuilding;
    }

    public void Dispose()
    {
        CityManager.inst.onUpgradeBuilding -= OnUpgradeBuilding;
    }
}
