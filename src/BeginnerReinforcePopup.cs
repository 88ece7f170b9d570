/*
 * Popup that BeginnerAssistant.OpenBeginnerReinforce opens with the hero's config id. OnOpen
 * stores the parameter, resolves the hero's internal id for the detail button, and starts a
 * per-second refresh of the countdown label and the claim button. That refresh is dropped when the
 * remaining time equals zero and again when the popup closes through Clear. Claiming closes the
 * popup before the claim request is sent.
 */
using I2.Loc;
using UI;
public class BeginnerReinforcePopup : Popup
{
    public class Parameter : Popup.PopupParameter
    {
        public string parliamentHeroInfoId;
    }
    
    public UIButton detail;
    public UIButton claim;
    public UILabel description;
    public UILabel remainTime;
    public UILabel heroName;
    public UITexture heroImage;
    
    private Parameter _param;
    
    /// <summary>
    /// This stays zero until a config entry is found, and OnShowDetail does nothing while it is
    /// zero.
    /// </summary>
    private long id;
    
    private void UpdateUI()
    {
        ParliamentHeroInfo parliamentHeroInfo = ConfigManager.inst.DB_ParliamentHero.Get(_param.parliamentHeroInfoId);
        if (parliamentHeroInfo != null)
        {
            id = parliamentHeroInfo.internalId;
        }
        AddEventHandler();
        RefreshTime();
    }

    #region UI事件
    
    public void OnCloseHandler()
    {
        UIManager.inst.ClosePopup(ID);
    }
    
    public void OnClaimHandler()
    {
        // The popup is closed first. The claim reply is handled inside BeginnerAssistant, not
        // here.
        OnCloseHandler();
        BeginnerAssistant.Instance.ClaimBeginnerReinforce();
    }
    
    public void OnShowDetail()
    {
        if (id > 0)
        {
            BeginnerAssistant.Instance.ShowBeginnerReinforceDetail(id);
        }
    }
    
    #endregion
    
    private void Clear()
    {
        RemoveEventHandler();
    }
    
    private void OnProcess(int time)
    {
        RefreshTime();
    }
    
    private void RefreshTime()
    {
        long remainTime = BeginnerAssistant.Instance.BeginnerReinforceRemainTime;
        if (this.remainTime != null)
        {
            this.remainTime.text = Utils.FormatTime(remainTime, false, true, true);
        }
        
        if (claim != null)
        {
            claim.isEnabled = BeginnerAssistant.Instance.CanClaimBeginnerReinforce();
        }
        
        // When the remaining time equals zero, the per-second refresh stops. The claim button
        // state set above then stays as it is until the popup is opened again.
        if (remainTime == 0)
        {
            RemoveEventHandler();
        }
    }


    public override void OnOpen(UIControler.UIParameter orgParam)
    {
        base.OnOpen(orgParam);
        _param = orgParam as Parameter;
        UpdateUI();
    }
    
    public override void OnClose(UIControler.UIParameter orgParam)
    {
        base.OnClose(orgParam);
        Clear();
    }
    
    private void AddEventHandler()
    {
        Oscillator.Instance.secondEvent += OnProcess;
    }
    
    private void RemoveEventHandler()
    {
        Oscillator.Instance.secondEvent -= OnProcess;
    }
}
