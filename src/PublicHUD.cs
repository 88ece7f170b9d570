/*
 * The HUD subscribes to city and seven-day activity changes on enable and unsubscribes on disable.
 * Each subscription is followed by an immediate refresh, so the display is correct before the
 * first change arrives. The button handlers only forward to the matching events through Raise. The
 * kingdom button either raises the world-map event or sets city mode. ClearOldDelegates removes
 * every subscriber so a new owner can attach without handlers running twice.
 */
using System;
using System.Collections.Generic;
using DB;
using UnityEngine;

/// <summary>
/// The HUD over every game mode: the resource counters, the kingdom button that leaves and comes
/// back to the city, and the city part. The city's actions (from the touch circle) are raised as its
/// events.
/// </summary>
public class PublicHUD : MonoBehaviour
{
    /// <summary>
    /// Active only when SwitchToPart is given the city location.
    /// </summary>
    public GameObject PART_CITY;
    public UILabel mFoodValue;
    public UILabel mWoodValue;
    public UILabel mOreValue;
    public UILabel mSilverValue;
    public UILabel mGoldValue;
    public GameObject mKingdomBtn;
    public GameObject mQuestBtn;
    public GameObject mAllianceBtn;
    public UIButton mQuickSearchButton;
    public UIButton mGroupQuestBtn;
    public HeroMiniDlg heroMiniDlg;
    public GameObject mDailyActivyBtn;
    public ActivitySevenDayHud activitySevenDayHud;
    public TimeLimitedGoalHUD timeLimitedGoalHUD;
    public BeginnerReinforceHud beginnerReinforceHud;

    public event Action onWorldMapBtnPressed;
    public event Action onInfoBtnPressed;
    public event Action onUpgradeBtnPressed;
    public event Action onTrainBtnPressed;
    public event Action onHospitalBtnPressed;
    public event Action onRallyBtnPressed;
    public event Action onReinforceBtnPressed;
    public event Action onBlacksmithBtnPressed;
    public event Action onGamblingBtnPressed;
    public event Action onEnhanceBtnPressed;
    public event Action onResearchBtnPressed;
    public event Action onTradeBtnPressed;
    public event Action onGoodsTradeBtnPressed;

    /// <summary>
    /// Subscribes first and then refreshes once, so values already loaded appear straight away.
    /// </summary>
    void OnEnable()
    {
        DBManager.inst.DB_City.onDataChanged += OnCityChanged;
        OnCityChanged(PlayerData.inst.cityId);
        ActivitySevenDayPayload.Instance.OnActivityInfoChanged += OnActivitySevenDayChanged;
        OnActivitySevenDayChanged();
    }

    private void OnActivitySevenDayChanged()
    {
        List<ActivitySevenDayPayload.ActivityInfo> infos = ActivitySevenDayPayload.Instance.GetActivityInfos();
        // Only the first activity is shown; with an empty list the HUD gets null.
        activitySevenDayHud.SetData(infos.Count > 0 ? infos[0] : null);
    }

    public void OnDailyActivyPressed()
    {
        CitadelSystem.inst.OnDailyActivyPressed();
    }

    public void OnQuestBtnPressed()
    {
        UI.UIManager.inst.OpenDlg("Quest/QuestDlg", null, true, true, true);
    }

    public void OnGroupQuestBtnPressed()
    {
        PlayerData.inst.QuestManager.OpenGroupQuest();
    }

    void OnDisable()
    {
        DBManager.inst.DB_City.onDataChanged -= OnCityChanged;
        ActivitySevenDayPayload.Instance.OnActivityInfoChanged -= OnActivitySevenDayChanged;
    }

    /// <summary>
    /// Ignores changes to other cities and does nothing while the player's city isn't in the
    /// database. Only food, wood, ore and silver are written here.
    /// </summary>
    private void OnCityChanged(long cityId)
    {
        DB.CityData city = PlayerData.inst.playerCityData;
        if (city == null || cityId != city.cityId)
        {
            return;
        }
        // The raw numbers are shown with no grouping or formatting.
        mFoodValue.text = city.food.ToString();
        mWoodValue.text = city.wood.ToString();
        mOreValue.text = city.ore.ToString();
        mSilverValue.text = city.silver.ToString();
    }

    public bool IsShow
    {
        get { return gameObject.activeInHierarchy; }
    }

    public void SwitchToPart(GAME_LOCATION location)
    {
        PART_CITY.SetActive(location == GAME_LOCATION.CITY);
    }

    public void LockButtons()
    {
        SetButtons(false);
    }

    public void UnlockButtons()
    {
        SetButtons(true);
    }

    /// <summary>
    /// Passing true includes inactive children, so buttons that are hidden now also get the new
    /// state.
    /// </summary>
    private void SetButtons(bool enabled)
    {
        foreach (UIButton button in GetComponentsInChildren<UIButton>(true))
        {
            button.isEnabled = enabled;
        }
    }

    /// <summary>
    /// Inside the class an event can be set to null, which removes every subscriber at once.
    /// </summary>
    public void ClearOldDelegates()
    {
        onWorldMapBtnPressed = null;
        onInfoBtnPressed = null;
        onUpgradeBtnPressed = null;
        onTrainBtnPressed = null;
        onHospitalBtnPressed = null;
        onRallyBtnPressed = null;
        onReinforceBtnPressed = null;
        onBlacksmithBtnPressed = null;
        onGamblingBtnPressed = null;
        onEnhanceBtnPressed = null;
        onResearchBtnPressed = null;
        onTradeBtnPressed = null;
        onGoodsTradeBtnPressed = null;
    }

    /// <summary>
    /// Leaves the city for the world map, or comes back to it from any other mode.
    /// </summary>
    public void OnKingdomMapBtnPressed()
    {
        // Only city mode raises the world-map event; in any other mode the button returns to the
        // city directly.
        if (GameEngine.Instance.CurrentGameMode == GameEngine.GameMode.CityMode)
        {
            Raise(onWorldMapBtnPressed);
        }
        else
        {
            GameEngine.Instance.CurrentGameMode = GameEngine.GameMode.CityMode;
        }
    }

    public void OnInfoBtnPressed()
    {
        Raise(onInfoBtnPressed);
    }

    public void OnUpgradeBtnPressed()
    {
        Raise(onUpgradeBtnPressed);
    }

    public void OnTrainBtnPressed()
    {
        Raise(onTrainBtnPressed);
    }

    public void OnHospitalBtnPressed()
    {
        Raise(onHospitalBtnPressed);
    }

    public void OnRallyBtnPressed()
    {
        Raise(onRallyBtnPressed);
    }

    public void OnReinforceBtnPressed()
    {
        Raise(onReinforceBtnPressed);
    }

    public void OnBlacksmithBtnPressed()
    {
        Raise(onBlacksmithBtnPressed);
    }

    public void OnGamblingBtnPressed()
    {
        Raise(onGamblingBtnPressed);
    }

    public void OnEnhanceBtnPressed()
    {
        Raise(onEnhanceBtnPressed);
    }

    public void OnResearchBtnPressed()
    {
        Raise(onResearchBtnPressed);
    }

    public void OnTradeBtnPressed()
    {
        Raise(onTradeBtnPressed);
    }

    public void OnGoodsTradeBtnPressed()
    {
        Raise(onGoodsTradeBtnPressed);
    }

    /// <summary>
    /// Does nothing when an event has no subscribers.
    /// </summary>
    private static void Raise(Action action)
    {
        if (action != null)
        {
            action();
        }
    }
}
