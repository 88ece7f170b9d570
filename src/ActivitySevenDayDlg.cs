/// <summary>
/// Shows a seven-day activity either as two tabs (login rewards and quest points) or as the quest
/// page alone. OnOpen resolves the activity from the passed parameter, subscribes to the two DB
/// change events and the per-second tick, and records the open. OnClose disposes both pages and
/// removes those subscriptions. OnShow picks the layout. _currentIndex (0 for login, 1 for quests)
/// decides which page data changes and ticks refresh, and both tab badges are refreshed from
/// ActivitySevenDayPayload after every data change.
/// </summary>
public class ActivitySevenDayDlg : UI.Dialog {
    [UnityEngine.SerializeField]
    private UnityEngine.GameObject _caseTabs;
    [UnityEngine.SerializeField]
    private UIButtonBar _tabGroup;
    [UnityEngine.SerializeField]
    private UnityEngine.GameObject _notifyLoginGo;
    [UnityEngine.SerializeField]
    private UILabel _notifyLoginValue;
    [UnityEngine.SerializeField]
    private UnityEngine.GameObject _notifyForWarGo;
    [UnityEngine.SerializeField]
    private UILabel _notifyForWarValue;
    [UnityEngine.SerializeField]
    private UnityEngine.GameObject _caseSingle;
    [UnityEngine.SerializeField]
    private ActivitySevenDayLoginPanel _pageLogin;
    [UnityEngine.SerializeField]
    private ActivitySevenDayForWarPanel _pageForWar;
    private ActivitySevenDayPayload.ActivityInfo _activityInfo;
    private bool hasLoginActivity;
    /// <summary>
    /// -1 means no page is chosen yet, so the first OnTabSelect passes its same-index check and
    /// builds a page.
    /// </summary>
    private int _currentIndex = -1;
    public override void OnOpen(UI.UIControler.UIParameter orgParam = null) {
        base.OnOpen(orgParam);
        ActivitySevenDayDlg.Parameter param = orgParam as ActivitySevenDayDlg.Parameter;
        if (param == null) {
            return;
        }
        _activityInfo = ActivitySevenDayPayload.Instance.GetActivityInfo(param.activityId);
        if (_activityInfo == null) {
            return;
        }
        // Subscriptions start only once a valid activity is found; OnClose removes these same
        // handlers, so opens and closes must stay paired.
        DB.DBManager.inst.DB_ActivitySevenDay.onDataChanged += OnActivitySevenDayChanged;
        DB.DBManager.inst.DB_ActivitySevenDayQuest.onDataChanged += OnActivitySevenDayQuestChanged;
        Oscillator.Instance.secondEvent += OnTick;
        ActivitySevenDayPayload.Instance.RecordDlgOpen(_activityInfo.activityId);
    }
    public override void OnShow(UI.UIControler.UIParameter orgParam) {
        base.OnShow(orgParam);
        if (_activityInfo.ShouldShowLogin()) {
            hasLoginActivity = true;
            _caseTabs.SetActive(true);
            _caseSingle.SetActive(false);
            _tabGroup.OnSelectedHandler = OnTabSelect;
            // The login tab opens by default; if today's login reward is already claimed, the
            // quest tab (index 1) opens instead.
            long dayIndex = ActivitySevenDayPayload.Instance.GetDayIndex(_activityInfo.activityId);
            if (ActivitySevenDayPayload.Instance.IsLoginRewardClaimed(_activityInfo.activityId, dayIndex)) {
                _tabGroup.SelectedIndex = 1;
            } else {
                _tabGroup.SelectedIndex = 0;
            }
            UpdateRedPoints();
        } else {
            _caseTabs.SetActive(false);
            _caseSingle.SetActive(true);
            // With no tab bar the quest page is pinned as index 1, so OnTick and quest changes
            // still refresh it.
            _currentIndex = 1;
            UpdateForWarPage();
        }
    }
    public override void OnClose(UI.UIControler.UIParameter orgParam = null) {
        base.OnClose(orgParam);
        // Both pages are disposed whichever was shown, returning their pooled items.
        _pageLogin.Dispose();
        _pageForWar.Dispose();
        DB.DBManager.inst.DB_ActivitySevenDay.onDataChanged -= OnActivitySevenDayChanged;
        DB.DBManager.inst.DB_ActivitySevenDayQuest.onDataChanged -= OnActivitySevenDayQuestChanged;
        Oscillator.Instance.secondEvent -= OnTick;
    }
    public void OnCustomClose() {
        UI.UIManager.inst.BackToPreDlg(null, null);
    }
    /// <summary>
    /// Only the quest page has a countdown, so ticks reach it only while it is the current page.
    /// </summary>
    private void OnTick(int seconds) {
        if (_currentIndex == 1) {
            _pageForWar.OnTick();
        }
    }
    /// <summary>
    /// Activity-level changes rebuild whichever page is current; quest-record changes below rebuild
    /// only the quest page, and only while it is shown.
    /// </summary>
    private void OnActivitySevenDayChanged(object data) {
        UpdatePage();
        UpdateRedPoints();
    }
    private void OnActivitySevenDayQuestChanged(object questData) {
        if (_currentIndex == 1) {
            UpdateForWarPage();
        }
        UpdateRedPoints();
    }
    private void OnTabSelect(int index) {
        if (_currentIndex == index) {
            return;
        }
        _currentIndex = index;
        UpdatePage();
    }
    /// <summary>
    /// Any other index, including the initial -1, leaves both pages untouched.
    /// </summary>
    private void UpdatePage() {
        switch (_currentIndex) {
        case 0:
            UpdateLoginPage();
            break;
        case 1:
            UpdateForWarPage();
            break;
        }
    }
    private void UpdateLoginPage() {
        _pageLogin.gameObject.SetActive(true);
        _pageForWar.gameObject.SetActive(false);
        _pageLogin.FeedData(_activityInfo);
    }
    private void UpdateForWarPage() {
        _pageLogin.gameObject.SetActive(false);
        _pageForWar.gameObject.SetActive(true);
        _pageForWar.FeedData(_activityInfo);
    }
    /// <summary>
    /// A badge shows its count only when it is above zero; zero hides it. The quest page's own day
    /// and category badges are then refreshed as well.
    /// </summary>
    private void UpdateRedPoints() {
        int loginPoints = ActivitySevenDayPayload.Instance.GetLoginRedPoints(_activityInfo.activityId);
        if (loginPoints > 0) {
            _notifyLoginGo.SetActive(true);
            _notifyLoginValue.text = loginPoints.ToString();
        } else {
            _notifyLoginGo.SetActive(false);
        }
        int forWarPoints = ActivitySevenDayPayload.Instance.GetTotalForWarPoints(_activityInfo.activityId);
        if (forWarPoints > 0) {
            _notifyForWarGo.SetActive(true);
            _notifyForWarValue.text = forWarPoints.ToString();
        } else {
            _notifyForWarGo.SetActive(false);
        }
        _pageForWar.UpdateRedPoints();
    }
    /// <summary>
    /// The help text receives missionEndDay as its "0" placeholder.
    /// </summary>
    public void OnHelpClick() {
        HelpPopup.Parameter param = new HelpPopup.Parameter {
            id = "help_activity_seven_day",
            descParam = new System.Collections.Generic.Dictionary<string, string> {
                { "0", _activityInfo.missionEndDay.ToString() }
            }
        };
        UI.UIManager.inst.OpenPopup("HelpPopup", param);
    }
    public class Parameter : UI.Dialog.DialogParameter {
        public long activityId;
    }
}
