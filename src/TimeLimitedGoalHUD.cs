/*
 * Shows or hides the event's HUD button and its countdown, refreshing on every second tick while
 * enabled. It stays hidden during a tutorial or while the event is not running, and a click opens
 * the event dialog through the payload.
 */
using UnityEngine;

public class TimeLimitedGoalHUD : MonoBehaviour
{
	public GameObject m_RootNode;
	public UILabel m_Timer;

	public GameObject redGo;
	public UILabel redLabel;
	
	private const string VFX_PATH = "Prefab/IAP/";
	
	private string m_VfxName = string.Empty;
	
	private bool m_Start;

	private GameObject m_VFX;

	private IAPStorePackage _package;
	
	private void Start ()
	{
		m_Start = true;
		UpdateUI ();
	}
	
	void OnEnable ()
	{
		// m_Start skips UpdateUI in the first OnEnable, which Unity runs before Start; later
		// enables refresh at once.
		if (m_Start) {
			UpdateUI ();
		}
		Oscillator.Instance.secondEvent += OnSecondEvent;
	}
	
	void OnDisable ()
	{
		// The tick source is only touched while it reports itself available.
		if (Oscillator.IsAvailable) {
			Oscillator.Instance.secondEvent -= OnSecondEvent;
		}
	}
	
	public void OnIAPStoreClicked ()
	{
		if (_package != null) {
			OperationTrace.TraceClick (ClickArea.TimeLimitGoal, null);
		}
		TimeLimitedGoalPayload.Instance.OnOpenDlg();
	}
	
	void OnSecondEvent (int serverTimestamp)
	{
		UpdateUI ();
	}

	void UpdateUI ()
	{
		if (TutorialManager.Instance.IsRunning) {
			m_RootNode.SetActive (false);
			return;
		}
		if (!TimeLimitedGoalPayload.Instance.IsRunning ()) {
			Utils.SetActive (m_RootNode, false);
			return;
		}
		if (redGo != null) {
			Utils.SetActive(redGo,false);
			redLabel.text = TimeLimitedGoalPayload.Instance.RedPoint + string.Empty;
		}
		if (TimeLimitedGoalPayload.Instance.IsRunning ()) {
			Utils.SetActive(m_RootNode,true);
			m_Timer.text = Utils.FormatTime ((int)TimeLimitedGoalPayload.Instance.RemainTime, true, false, true);
		}
		else {
			DeleteVFX();
			Utils.SetActive (m_RootNode, false);
		}
	}

	/// <summary>
	/// Loads and parents a new effect only when the name changes; the old one is destroyed first,
	/// and a failed load leaves no effect but keeps the new name.
	/// </summary>
	void SetVFX (string vfxName)
	{
		if (m_VfxName != vfxName) {
			DeleteVFX ();
			m_VfxName = vfxName;
			m_VFX = AssetManager.Instance.HandyLoad (VFX_PATH + vfxName, typeof(GameObject)) as GameObject;
			if (m_VFX) {
				m_VFX = GameObject.Instantiate (m_VFX);
				m_VFX.transform.parent = m_RootNode.transform;
				m_VFX.transform.localPosition = Vector3.zero;
				m_VFX.transform.localScale = Vector3.one;
			}
		}
	}
	
	void DeleteVFX ()
	{
		m_VfxName = string.Empty;
		if (m_VFX != null) {
			Destroy (m_VFX);
			m_VFX = null;
		}
	}
}
