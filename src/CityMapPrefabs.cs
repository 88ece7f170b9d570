/*
 * Init rebuilds the global plot registry from every CityPlotController under MapRoot. Dispose
 * drops all onCityMapClicked subscribers. GetRuralBlock searches the whole hierarchy for a block
 * id. OnClick forwards a tap on the map to the subscribers. The building fields and the two float
 * settings are set in the inspector and are not read here.
 */
using System;
using UnityEngine;

/// <summary>
/// The city map: its plots under MapRoot, the fixed buildings, and the building prefabs the city
/// places under BuildingRoot. A tap on the map itself raises onCityMapClicked.
/// </summary>
public class CityMapPrefabs : MonoBehaviour
{
    public GameObject MapRoot;
    public GameObject BuildingRoot;

    public GameObject mStrongholdBuilding;
    public GameObject mWallBuilding;
    public GameObject mParadeGround;
    public GameObject mWatchTowerBuilding;
    public GameObject mDragonLairBuilding;
    public GameObject mDragonKnight;

    public GameObject mFarmBuilding;
    public GameObject mLumberMillBuilding;
    public GameObject mMineBuilding;
    public GameObject mHouseBuilding;
    public GameObject mBarracksBuilding;
    public GameObject mStablesBuilding;
    public GameObject mRangeBuilding;
    public GameObject mSanctumBuilding;
    public GameObject mWorkshopBuilding;
    public GameObject mForgeBuilding;
    public GameObject mMarketplaceBuilding;
    public GameObject mStorehouseBuilding;
    public GameObject mHospitalBuilding;
    public GameObject mUniversityBuilding;
    public GameObject mEmbassyBuilding;
    public GameObject mWarRallyBuilding;
    public GameObject mFortressBuilding;
    public GameObject mMilitaryTentBuildng;
    public GameObject mWishWellBuilding;

    public float focusBuildingTime = 0.3f;
    public float urbanScale = 1f;

    public event Action onCityMapClicked;

    public void Init()
    {
        // Clearing first keeps a re-init from holding plots of an earlier map.
        CityPlotController.Clear();
        // Inactive children are included, so hidden plots are registered too.
        foreach (CityPlotController plot in MapRoot.GetComponentsInChildren<CityPlotController>(true))
        {
            CityPlotController.Register(plot);
        }
    }

    public void Dispose()
    {
        // Nulling the event inside its class removes every handler at once, so subscribers need
        // not unsubscribe one by one.
        onCityMapClicked = null;
    }

    public GameObject GetRuralBlock(long blockId)
    {
        // Every call scans all RuralBlock components, inactive ones too; the first match wins, and
        // null means no block has that id.
        foreach (RuralBlock block in GetComponentsInChildren<RuralBlock>(true))
        {
            if (block.blockId == blockId)
            {
                return block.gameObject;
            }
        }
        return null;
    }

    /// <summary>
    /// Invoked by name as a message rather than called directly; it only forwards the tap.
    /// </summary>
    void OnClick()
    {
        if (onCityMapClicked != null)
        {
            onCityMapClicked();
        }
    }
}
