/// <summary>
/// Drives the HUD entry for the activity: it shows the total time left, an entrance effect and a
/// badge count, and opens the dialog when clicked. UpdateUI runs on Start, on each SetData and
/// every second through the Oscillator event subscribed in OnEnable. It also runs when the object
/// is re-enabled after Start. The root is hidden while a tutorial runs, when no activity is set, or
/// once time runs out, and the last two cases also delete the effect.
/// </summary>
public class ActivitySevenDayHud : UnityEngine.MonoBehaviour {
    public UnityEngine.GameObject m_RootNode;
    public UILabel m_Timer;
    public UnityEngine.GameObject m_NotifyGo;
    public UILabel m_NotifyValue;
    private const string VFX_PATH = "Prefab/ActivitySevenDay/";
    /// <summary>
    /// OnEnable runs before Start on the first enable, so this flag lets Start do the first update
    /// and OnEnable handle only later re-enables.
    /// </summary>
    private bool m_Start;
    private UnityEngine.GameObject m_VFX;
    private ActivitySevenDayPayload.ActivityInfo _activityInfo;
    private string m_VfxName = string.Empty;
    private void Start() {
        m_Start = true;
        UpdateUI();
    }
    private void OnEnable() {
        if (m_Start) {
            UpdateUI();
        }
        Oscillator.Instance.secondEvent += OnSecondEvent;
    }
    private void OnDisable() {
        // Unsubscribes only while the Oscillator instance is available.
        if (Oscillator.IsAvailable) {
            Oscillator.Instance.secondEvent -= OnSecondEvent;
        }
    }
    public void SetData(ActivitySevenDayPayload.ActivityInfo activityInfo) {
        _activityInfo = activityInfo;
        UpdateUI();
    }
    public void OnActivityClicked() {
        ActivitySevenDayDlg.Parameter param = new ActivitySevenDayDlg.Parameter();
        param.activityId = _activityInfo.activityId;
        // The dialog's OnOpen resolves the activity from this id.
        UI.UIManager.inst.OpenDlg("ActivitySevenDay/NewbieActivityDlg", param, true, true, true);
    }
    private void OnSecondEvent(int serverTimestamp) {
        UpdateUI();
    }
    private void UpdateUI() {
        // A running tutorial hides the root but keeps the loaded effect.
        if (TutorialManager.Instance.IsRunning) {
            m_RootNode.SetActive(false);
            return;
        }
        if (_activityInfo != null) {
            Utils.SetActive(m_RootNode, true);
            // 86400 seconds is one day; below a day the timer text is wrapped in a color markup
            // tag, and at zero or less the entry is hidden.
            int leftSeconds = (int)_activityInfo.LeftTotalSeconds();
            if (leftSeconds >= 86400) {
                m_Timer.text = Utils.FormatTime(leftSeconds, true, false, true);
            } else if (leftSeconds > 0) {
                m_Timer.text = string.Format("[FBFF00FF]{0}[-]", Utils.FormatTime(leftSeconds, true, false, true));
            } else {
                DeleteVFX();
                Utils.SetActive(m_RootNode, false);
                return;
            }
            SetVFX(_activityInfo.GetEntranceIcon());
            int redPoints = ActivitySevenDayPayload.Instance.GetTotalRedPoints(_activityInfo.activityId);
            if (redPoints > 0) {
                m_NotifyGo.SetActive(true);
                m_NotifyValue.text = redPoints.ToString();
            } else {
                m_NotifyGo.SetActive(false);
            }
        } else {
            DeleteVFX();
            Utils.SetActive(m_RootNode, false);
        }
    }
    private void SetVFX(string vfxName) {
        // The name is stored before loading, so a failed load is not retried every second until
        // the icon name changes.
        if (m_VfxName != vfxName) {
            DeleteVFX();
            m_VfxName = vfxName;
            m_VFX = AssetManager.Instance.HandyLoad(VFX_PATH + vfxName, typeof(UnityEngine.GameObject)) as UnityEngine.GameObject;
            if (m_VFX) {
                // Instantiates the loaded asset under the root at zero offset and unit scale.
                m_VFX = UnityEngine.Object.Instantiate<UnityEngine.GameObject>(m_VFX);
                m_VFX.transform.parent = m_RootNode.transform;
                m_VFX.transform.localPosition = UnityEngine.Vector3.zero;
                m_VFX.transform.localScale = UnityEngine.Vector3.one;
            }
        }
    }
    private void DeleteVFX() {
        // Clearing the name makes the next SetVFX reload even the same effect.
        m_VfxName = string.Empty;
        if (m_VFX != null) {
            UnityEngine.Object.Destroy(m_VFX);
            m_VFX = null;
        }
    }
}
