/*
 * Drives the HUD tip for the recommended quest. Refresh shows its name and finished mark or
 * deactivates the tip when none is recommended; a click follows the quest's HUD link or claims it,
 * and a claim plays a burst plus a fly effect per rewarded resource. Handlers stay registered from
 * Awake to OnDestroy, so a new recommendation can reactivate the tip. A configured range of group
 * ids hides it until a claim from the appear group.
 */
using UnityEngine;
using DB;

public class QuestTipDlg : MonoBehaviour
{
    /// <summary>
    /// Recommended quest stored by Refresh; UpdateUI and OnClickHandler read it.
    /// </summary>
    QuestData2 quest;
    public UILabel questName;
    public UISprite finish;
    public UISprite questIcon;
    private long hasId;
    private IVfx cliamEffect;
    private const string hasQuest_vfxPath = "Prefab/VFX/fx_TIps_02";
    private const string claim_vfxPath = "Prefab/VFX/fx_Tip_03";

    public Transform foodTarget;
    public Transform woodTarget;
    public Transform oreTarget;
    public Transform silverTarget;

    private const string food_vfxPath = "Prefab/VFX/fx_fly";
    private const string wood_vfxPath = "Prefab/VFX/fx_fly";
    private const string ore_vfxPath = "Prefab/VFX/fx_fly";
    private const string silver_vfxPath = "Prefab/VFX/fx_fly";

    public GameObject hadQuest;
    public GameObject guideTips;

    private IVfx foodEffect;
    private IVfx woodEffect;
    private IVfx oreEffect;
    private IVfx silverEffect;

    /// <summary>
    /// Clearing each field first sends the inner call down its create branch, so every claim spawns
    /// fresh fly effects, one per resource the agent reports.
    /// </summary>
    private void PlayEffect(QuestRewardAgent agent)
    {
        if(agent.HadFoodReward())
        {
            foodEffect = null;
            PlayEffect(ref foodEffect, food_vfxPath, foodTarget);
        }
        if(agent.HadOreReward())
        {
            oreEffect = null;
            PlayEffect(ref oreEffect, ore_vfxPath, oreTarget);
        }
        if(agent.HadWoodReward())
        {
            woodEffect = null;
            PlayEffect(ref woodEffect, wood_vfxPath, woodTarget);
        }
        if(agent.HadSilverReward())
        {
            silverEffect = null;
            PlayEffect(ref silverEffect, silver_vfxPath, silverTarget);
        }
    }

    /// <summary>
    /// Only live effects are stopped, deleted and cleared; a field holding a finished effect is
    /// kept.
    /// </summary>
    private void StopEffect()
    {
        if(foodEffect != null && foodEffect.IsAlive)
        {
            foodEffect.Stop();
            VfxManager.Instance.Delete(foodEffect);
            foodEffect = null;
        }
        if (woodEffect != null && woodEffect.IsAlive)
        {
            woodEffect.Stop();
            VfxManager.Instance.Delete(woodEffect);
            woodEffect = null;
        }
        if (oreEffect != null && oreEffect.IsAlive)
        {
            oreEffect.Stop();
            VfxManager.Instance.Delete(oreEffect);
            oreEffect = null;
        }
        if (silverEffect != null && silverEffect.IsAlive)
        {
            silverEffect.Stop();
            VfxManager.Instance.Delete(silverEffect);
            silverEffect = null;
        }
    }

    private void PlayEffect(ref IVfx effect, string path, Transform to)
    {
        // A tracked effect that is no longer playing is replayed here instead of creating a new
        // one.
        if (effect != null && !effect.IsPlaying)
        {
            effect.Play(this.transform);
        }
        else
        {
            MoveVfx vfx = null;
            // The prefab has to produce a MoveVfx; it starts from its own transform and flies to
            // the HUD target.
            vfx = VfxManager.Instance.Create(path) as MoveVfx;
            vfx.from = vfx.transform;
            vfx.to = to;
            vfx.OnMoveCompleteHandler = OnVfxComplete;
            // When the tracked effect is still playing, the new one plays but is not stored, so
            // the field keeps the older effect.
            if (effect == null)
            {
                effect = vfx;
            }
            vfx.Play(this.transform);
        }
    }

    private void OnVfxComplete(MoveVfx vfx)
    {
        HUDResource hud = vfx.to.GetComponent<HUDResource>();
        if (hud != null)
        {
            hud.PlayAnimation();
        }
    }

    void Awake()
    {
        AddEventHandler();
    }


    void Start()
    {
        Refresh();
    }

    /// <summary>
    /// The tip is hidden while the current group id lies within the configured hide and appear ids,
    /// inclusive: with 3 and 7, group 5 hides it and group 8 shows it. A missing setting, missing
    /// group or non-numeric id keeps it shown.
    /// </summary>
    bool ShouldShowTipsBtn()
    {
        bool ret = true;
        QuestGroupInfo questGroupInfo = DB.DBManager.inst.DB_Quest.CurrentQuestGroup;
        string questHideId = ConfigManager.inst.DB_GameConfig.GetStringValue("main_quest_hide_by_quest_group_id", string.Empty);
        string questAppearId = ConfigManager.inst.DB_GameConfig.GetStringValue("main_quest_appear_by_quest_group_id", string.Empty);

        if(questGroupInfo != null && !string.IsNullOrEmpty(questHideId) && !string.IsNullOrEmpty(questAppearId))
        {
            int hideId = 0;
            int appearId = 0;
            int currentId = 0;
            if (int.TryParse(questHideId, out hideId) && int.TryParse(questAppearId, out appearId) && int.TryParse(questGroupInfo.ID, out currentId) &&
                currentId  >= hideId && currentId <= appearId)
            {
                ret = false;
            }
        }
        return ret;
    }

    /// <summary>
    /// Set while the tip is hidden by the group range; claims then only watch for the appear group.
    /// </summary>
    private bool _isHideWaitForClaim = false;
    /// <summary>
    /// A hidden tip keeps its one claim listener, which OnDisable sets again without doubling it.
    /// The listeners are set once each here, so a claim never runs OnFinishTask twice.
    /// </summary>
    void OnEnable()
    {
        if(_isHideWaitForClaim)
        {
            AddEventHandler();
            _isHideWaitForClaim = false;
        }
        // Refresh runs first and may activate the object; the range check then marks the tip as
        // waiting and hides it again.
        Refresh();
        if(!ShouldShowTipsBtn())
        {
            _isHideWaitForClaim = true;
            NGUITools.SetActive(this.gameObject, false);
        }
    }

    bool isUpdateRefresh = false;

    /// <summary>
    /// While guide tips are shown the quest marker is hidden and the refresh flag cleared; after
    /// they close, one Refresh runs and the flag stops it repeating until guide tips appear again.
    /// Without guideTips nothing happens.
    /// </summary>
    void Update()
    {
        if(null != guideTips)
        {
            if (guideTips.activeInHierarchy && hadQuest.activeInHierarchy)
            {
                hadQuest.SetActive(false);
            }
            else
            {
                if (guideTips.activeInHierarchy)
                {
                    isUpdateRefresh = false;
                    return;
                }
                //quest tips dlg还没有刷新 
                if (!isUpdateRefresh)
                {
                    Refresh();
                    isUpdateRefresh = true;
                }
            }
        }
    }


    void OnRecommendChangedHandler(long questId)
    {
        if (_isDestroy)
        {
            return;
        }
        Refresh();
    }


    void OnDisable()
    {
        if(GameEngine.IsReady())
        {
            StopEffect();
            if (cliamEffect != null && cliamEffect.IsAlive)
            {
                cliamEffect.Stop();   
            }            
        }
        // Re-adding here keeps the claim listener through a range hide; AddEventWhenHide removes
        // it first, so repeated disables do not stack it.
        if(_isHideWaitForClaim) AddEventWhenHide();
    }

    private void Refresh()
    {
        if (DBManager.inst.DB_Quest.RecommendQuest != null)
        {
            quest = DBManager.inst.DB_Quest.RecommendQuest;
            UpdateUI();
            VfxManager.Instance.Delete(hasId);
            NGUITools.SetActive(hadQuest, true);
            NGUITools.SetActive(this.gameObject, true);
        }
        else
        {
            // Deactivation keeps the handlers, so a later recommendation change runs Refresh and
            // reactivates the tip.
            this.gameObject.SetActive(false);      
            NGUITools.SetActive(hadQuest, false);
        }
    }

    private void AddEventWhenHide()
    {
        PlayerData.inst.QuestManager.OnQuestClaimed -= OnFinishTask;
        PlayerData.inst.QuestManager.OnQuestClaimed += OnFinishTask;        
    }

    private void AddEventHandler()
    {
        RemoveEventHandler();
        PlayerData.inst.QuestManager.OnRecommendQuestChanged += OnRecommendChangedHandler;
        DBManager.inst.DB_Quest.onDataChanged += OnRecommendChangedHandler;
        PlayerData.inst.QuestManager.OnQuestClaimed += OnFinishTask;
    }

    bool _isDestroy = false;
    void OnDestroy()
    {
        // The flag is set first so handlers left registered when the engine is not ready become
        // no-ops.
        _isDestroy = true;
        if (GameEngine.IsReady())
        {
            RemoveEventHandler();
        }
    }

    void OnFinishTask(QuestRewardAgent agent)
    {
        if (_isDestroy)
        {
            return;
        }
        // While range-hidden, a claim only checks the claimed quest's group against the appear id
        // and shows no effects.
        if(_isHideWaitForClaim)
        {
            string questAppearId = ConfigManager.inst.DB_GameConfig.GetStringValue("main_quest_appear_by_quest_group_id", string.Empty);
            if(!string.IsNullOrEmpty(questAppearId) && agent.Quest != null && agent.Quest.QuestGroup != null)
            {
                // This compares the ids as text, not as numbers like the range check.
                if(string.Compare(questAppearId, agent.Quest.QuestGroup.ID) == 0)
                {
                    // Reactivation runs OnEnable, which sees the flag, re-adds the handlers,
                    // clears it and checks the range again.
                    NGUITools.SetActive(this.gameObject, true);
                }                
            }
            return;
        }

        cliamEffect = VfxManager.Instance.Create(claim_vfxPath);
        cliamEffect.Play(this.transform);
        PlayEffect(agent);
    }

    void RemoveEventHandler()
    {
        PlayerData.inst.QuestManager.OnRecommendQuestChanged -= OnRecommendChangedHandler;
        DBManager.inst.DB_Quest.onDataChanged -= OnRecommendChangedHandler;
        PlayerData.inst.QuestManager.OnQuestClaimed -= OnFinishTask;
    }

    void RemoveHideEventHandler()
    {
        PlayerData.inst.QuestManager.OnQuestClaimed -= OnFinishTask;
    }

    void UpdateUI()
    {       
        if (quest.Info != null)
        {
            questName.text = I2.Loc.ScriptLocalization.Get(quest.Info.Loc_Name);
        }
        else
        {
            questName.text = string.Empty;
        }

        NGUITools.SetActive(finish.gameObject, quest.Status == (int)Quest_Status.finished);
    }

    /// <summary>
    /// Accepted quests open their linked HUD target through LinkerHub, finished ones are claimed,
    /// and any other status does nothing.
    /// </summary>
    public void OnClickHandler()
    {
        long questId = quest.QuestID;
        if (quest.Status == (int)Quest_Status.accepted)
        {
            QuestLinkHUDInfo link = ConfigManager.inst.DB_QuestLinkHud.GetQuestLinkHudInfo(quest.Info.LinkHudId);
            if (link != null)
            {
                LinkerHub.Instance.Distribute(link.Param);
                LinkerHub.Instance.Init();
            }
        }
        else if (quest.Status == (int)Quest_Status.finished)
        {
            PlayerData.inst.QuestManager.ClaimQuest(questId);
        }
    }
}
