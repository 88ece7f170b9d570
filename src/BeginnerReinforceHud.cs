/*
 * Drives the beginner reinforce HUD entry from the Oscillator's per-second event while enabled.
 * The content is hidden whenever BeginnerAssistant says the entry cannot show. The label shows the
 * countdown or a claim text, and the red point appears while the reward is claimable.
 */
using UI;
public class BeginnerReinforceHud : UnityEngine.MonoBehaviour
{
    public UnityEngine.GameObject content;
    public UILabel remainTime;
    public UnityEngine.GameObject redPoint;
    
    /// <summary>
    /// The time argument is not used; every value is read from BeginnerAssistant.
    /// </summary>
    private void OnProcess(int time)
    {
        if (!BeginnerAssistant.Instance.CanShowBeginnerReinforce())
        {
            Utils.SetActive(content, false);
            return;
        }
        else
        {
            Utils.SetActive(content, true);
        }
        
        if (remainTime != null)
        {
            if (BeginnerAssistant.Instance.BeginnerReinforceRemainTime > 0)
            {
                remainTime.text = Utils.FormatTime(BeginnerAssistant.Instance.BeginnerReinforceRemainTime, false, true, true);
            }
            else
            {
                remainTime.text = Utils.XLAT("id_uppercase_available_claim");
            }
        }
        
        if (redPoint != null)
        {
            Utils.SetActive(redPoint.gameObject, BeginnerAssistant.Instance.CanClaimBeginnerReinforce());
        }
    }
    
    public void OnShowInfo()
    {
        if (BeginnerAssistant.Instance.CanShowBeginnerReinforce())
        {
            BeginnerAssistant.Instance.OpenBeginnerReinforce();
        }
    }
    
    private void OnEnable()
    {
        // The subscription follows enable and disable so that a hidden HUD stops polling. Nothing
        // subscribes while the Oscillator is unavailable.
        if (Oscillator.IsAvailable)
        {
            Oscillator.Instance.secondEvent += OnProcess;
        }
    }
    
    private void OnDisable()
    {
        if (Oscillator.IsAvailable)
        {
            Oscillator.Instance.secondEvent -= OnProcess;
        }
    }
}
