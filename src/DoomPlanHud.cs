/*
 * Shows the doom plan HUD root only while no tutorial runs and DoomPlanPayload.ShowIcon() is true,
 * checking once at Start and then on every Oscillator second event while enabled.
 */
using UnityEngine;

public class DoomPlanHud : MonoBehaviour
{
    void Start()
    {
        UpdateUI();
    }

    void OnEnable()
    {
        Oscillator.Instance.secondEvent += OnSecondEvent;
    }

    void OnDisable()
    {
        if (Oscillator.IsAvailable)
        {
            Oscillator.Instance.secondEvent -= OnSecondEvent;
        }
    }

    void OnSecondEvent(int serverTimestamp)
    {
        UpdateUI();
    }

    void UpdateUI()
    {
		if (TutorialManager.Instance.IsRunning)
		{
			m_RootNode.SetActive(false);
			return;
		}
        if (DoomPlanPayload.Instance.ShowIcon())
        {
            m_RootNode.SetActive(true);
        }
        else
        {
            m_RootNode.SetActive(false);
        }
    }

    public GameObject m_RootNode;

    public UILabel m_Timer;

    public void OnBtnPressed()
    {
        // With false, closing the popup that opens does not chain into dialogs or the group quest.
        DoomPlanPayload.Instance.OpenDetail(false);
    }
}
