/*
 * Keeps the dragon knight chamber's city markers up to date: a red-dot object (pupple), a bubble
 * for collecting forged equipment, and a summon bubble shown while the player has a dragon but no
 * dragon knight. Several sources refresh these markers: a once-per-second tick, job-complete
 * messages filtered to the forge event, and city and dragon knight database change events.
 * OnEnable/InitBuilding hook these sources and OnDisable/Dispose unhook them. AddActionButton
 * supplies the chamber's ring buttons, including a gold speed-up for a running forge job, and
 * confirming that popup sends a speed-up request to the server.
 */
using DB;
using I2.Loc;
using UI;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BuildingControllerDragonKnight : BuildingControllerNew
{
    /// <summary>
    /// Red-dot object; it is shown when the knight has something to do and no collect bubble covers
    /// the building.
    /// </summary>
    public GameObject pupple;

    //for collect
    CollectionUI m_CollectionUI;
    /// <summary>
    /// Set once Start has run. Unity calls OnEnable before Start on the first activation, so the
    /// refresh in OnEnable only runs on later re-enables.
    /// </summary>
    private bool m_Start;

    /// <summary>
    /// Recomputed every second in OnSecondUpdate and read only there.
    /// </summary>
    private bool m_isTalentPointEnough;

    private void Start()
    {
        m_Start = true;
        UpdateCollectionUI(PlayerData.inst.dragonKnightData);
        // A summon bubble is only considered when a dragon exists but no knight does.
        // OnDragonDataChanged then also checks the city id and the stronghold level.
        if (PlayerData.inst.dragonKnightData == null && PlayerData.inst.dragonData != null)
        {
            OnDragonDataChanged(PlayerData.inst.cityId);
        }
    }

    void OnEnable()
    {
        // These two subscriptions are undone in OnDisable, and the job_complete handler is also
        // removed in Dispose.
        Oscillator.Instance.secondEvent += OnSecondUpdate;
        MessageHub.inst.GetPortByAction("job_complete").AddEvent(OnJobCompleted);

        if (m_Start)
        {
            UpdateCollectionUI(PlayerData.inst.dragonKnightData);
            if (PlayerData.inst.dragonKnightData == null && PlayerData.inst.dragonData != null)
            {
                OnDragonDataChanged(PlayerData.inst.cityId);
            }
        }
    }


    void OnDisable()
    {
        // The message hub removal is skipped while the engine is unavailable, not ready or
        // shutting down, so teardown doesn't touch it then.
        if (GameEngine.IsAvailable && GameEngine.IsReady() && !GameEngine.IsShuttingDown)
        {
            MessageHub.inst.GetPortByAction("job_complete").RemoveEvent(OnJobCompleted);
        }

        if (Oscillator.IsAvailable)
        {
            Oscillator.Instance.secondEvent -= OnSecondUpdate;
        }
    }

    /// <summary>
    /// The collect bubble takes precedence over the red dot. The dot shows only when there is work
    /// to do and no collect bubble is open. Example: TalentPoint 2 with the collect bubble open
    /// hides the dot, and the same points with no bubble show it.
    /// </summary>
    void OnSecondUpdate(int time)
    {
        // Reads the record keyed 0 from the database each tick instead of the cached PlayerData
        // copy.
        DragonKnightData dragonKnightData = DBManager.inst.DB_DragonKnight.GetDragonKnightData(0);
        m_isTalentPointEnough = dragonKnightData != null && dragonKnightData.TalentPoint > 0;
        if (DragonKnightSystem.Instance.HasSlotCanBeEquiped || m_isTalentPointEnough || DragonKnightSystem.Instance.HasEnoughMaterialToEnhance)
        {
            if (null != m_CollectionUI)
            {
                if(pupple!=null)
                    pupple.SetActive(false);
            }
            else
            {
                if( pupple!=null)
                    pupple.SetActive(true);
            }
                
        }
        else
        {
            if(pupple!=null)
                pupple.SetActive(false);
        }     
    }

    /// <summary>
    /// These hooks are removed again in Dispose. The first UpdateCollectionUI call shows the
    /// collect bubble right away if forged equipment is already waiting.
    /// </summary>
    public override void InitBuilding()
    {
        base.InitBuilding();
        onBuildingSelected += OnBuildingSelected;
        UpdateCollectionUI(PlayerData.inst.dragonKnightData);
        DBManager.inst.DB_City.onDataChanged += OnDragonDataChanged;
        DBManager.inst.DB_DragonKnight.onDataChanged += OnDragonKnightDataChanged;
    }

    public override void Dispose()
    {
        base.Dispose();
        onBuildingSelected -= OnBuildingSelected;

        MessageHub.inst.GetPortByAction("job_complete").RemoveEvent(OnJobCompleted);
        DBManager.inst.DB_City.onDataChanged -= OnDragonDataChanged;
        DBManager.inst.DB_DragonKnight.onDataChanged -= OnDragonKnightDataChanged;
    }

    /// <summary>
    /// Any change to the player's own record closes the summon bubble, because that bubble is only
    /// for a player without a knight. The field is not cleared afterwards, so OnDragonDataChanged
    /// keeps returning early. The dot here ignores the collect bubble, and the next OnSecondUpdate
    /// tick reconciles it.
    /// </summary>
    private void OnDragonKnightDataChanged(DragonKnightData data)
    {
        if (data.UserId == PlayerData.inst.uid && null != mCollectionDragonKnight)
        {
            mCollectionDragonKnight.Close();
        }
        if (data.UserId != PlayerData.inst.uid) return;
        if (data.TalentPoint > 0 
            || DragonKnightSystem.Instance.HasSlotCanBeEquiped
            || DragonKnightSystem.Instance.HasEnoughMaterialToEnhance)
        {
            pupple.SetActive(true);
        }
        else
        {
            pupple.SetActive(false);
        }
    }

    /// <summary>
    /// Summon bubble. Only OnDragonDataChanged assigns it, and only while it is null, so each
    /// instance opens it at most once.
    /// </summary>
    CollectionUI mCollectionDragonKnight;
    /// <summary>
    /// Gets the city id from DB_City change events and from Start/OnEnable. The bubble opens only
    /// if four things hold: none is open yet, there is no knight, the id is the player's city, and
    /// the stronghold level is above 1. Example: level 1 does nothing, level 2 opens the bubble.
    /// </summary>
    private void OnDragonDataChanged(long id)
    {
        if (null != mCollectionDragonKnight)
        {
            return;
        }
        if (PlayerData.inst.dragonKnightData != null)
        {
            return;
        }
        if (PlayerData.inst.cityId != id)
        {
            return;
        }
        if (PlayerData.inst.CityData.mStronghold.mLevel > 1)
        {
            CityCircleBtnPara para = new CityCircleBtnPara(AtlasType.Gui_2, "btn_dragon_knight_summon",
                  "id_build", new EventDelegate(() =>
                  {
                        //如果没有龙骑士，打开招募条件界面
                        UIManager.inst.OpenDlg("DragonKnight/DragonKnightProfileDlg", null, true, true, true);

                  }));
            // The bubble stays up after opening the profile dialog, so the player can tap it
            // again.
            para.closeAfterClick = false;
            mCollectionDragonKnight = CollectionUIManager.Instance.OpenCollectionUI(transform, para, CollectionUI.CollectionType.TrainSoldier);
        }
    }

    /// <summary>
    /// Reads event_type from the message hashtable. Only forge completions refresh the collect
    /// bubble, and payloads that aren't a Hashtable are ignored.
    /// </summary>
    private void OnJobCompleted(object orgData)
    {
        Hashtable hashtable = orgData as Hashtable;
        if (hashtable != null)
        {
            long eventType = 0;
            DatabaseTools.UpdateData(hashtable, "event_type", out eventType);
            if (eventType == (int)JobEvent.JOB_DK_FORGE)
            {
                UpdateCollectionUI(PlayerData.inst.dragonKnightData);
            }
        }
    }

    /// <summary>
    /// 更新收取装备的图标显示
    /// </summary>
    void UpdateCollectionUI(DragonKnightData dragonKnightData)
    {
        // Only the current player's own knight record drives the collect bubble.
        if (dragonKnightData == null || dragonKnightData.UserId != PlayerData.inst.uid)
        {
            return;
        }

        // Opens the collect bubble when uncollected equipment exists and none is open, and closes
        // it otherwise. The Unity object test also treats a destroyed bubble as absent.
        if (EquipmentManager.Instance.HasUnCollectedEquipment(BagType.DragonKnight))
        {
            if (!m_CollectionUI)
            {
                CityCircleBtnPara para = new CityCircleBtnPara(AtlasType.Gui_2, "btn_finish_forging",
                 "id_build", new EventDelegate(() =>
                 {
                     EquipmentManager.Instance.CollectEquipment(BagType.DragonKnight,
                         (ret, orgData) =>
                         {
                             // On success this shows the forge result using the item_id from the
                             // response. It then starts the equip tutorial from its recorded point
                             // unless that point reads "finished".
                             if (ret)
                             {
                                 Hashtable hashtable = orgData as Hashtable;
                                 UIManager.inst.OpenPopup("Equipment/EquipmentForgeSuccessfullyPopup", new EquipmentForgeSuccessfullyPopup.Parameter()
                                 {
                                     bagType = BagType.DragonKnight,
                                     equipmenItemID = Utils.TryParseLong(hashtable, "item_id"),
                                 });

                                 string recordPoint = NewTutorial.Instance.GetRecordPoint("dragon_knight_tutorial_equip");
                                 if ("finished" != recordPoint)
                                 {
                                     NewTutorial.Instance.InitTutorial("dragon_knight_tutorial_equip");
                                     NewTutorial.Instance.LoadTutorialData(recordPoint);
                                 }
                             }
                         }
                     );
                 }));
                m_CollectionUI = CollectionUIManager.Instance.OpenCollectionUI(transform, para, CollectionUI.CollectionType.TrainSoldier);
            }
        }
        else
        {
            if (m_CollectionUI)
            {
                m_CollectionUI.Close();
                m_CollectionUI = null;
            }
        }
    }

    /// <summary>
    /// Ring order: detail first, then speed-up entries only while a forge job id is set, then
    /// forge, enhance and armory. The detail red point uses HasEnoughtTalentPointToDistribute, not
    /// the raw TalentPoint check used for the pupple dot.
    /// </summary>
    public override void AddActionButton(ref List<CityCircleBtnPara> paraList)
    {
        CCBPair = CityCircleBtnCollection.Instance.CircleBtnPair;
        paraList.Add(CCBPair["dk_detail"]);
        CCBPair["dk_detail"].showRedPoint = DragonKnightSystem.Instance.HasEnoughtTalentPointToDistribute
            || DragonKnightSystem.Instance.HasSlotCanBeEquiped
            || DragonKnightSystem.Instance.HasEnoughMaterialToEnhance;

        DragonKnightData dragonKnightData = PlayerData.inst.dragonKnightData;
        if (dragonKnightData != null && dragonKnightData.ForgeJobId > 0)
        {
            paraList.Add(CCBPair["actionSpeedup"]);

            // The gold button appears only if a forge job is found with time left. It passes that
            // time and the job id to the attachment prefab. EventDelegate looks up
            // OnUseGoldSpeedUpBtnClicked by its string name, so renaming that method breaks the
            // button.
            var forginJob = JobManager.Instance.GetSingleJobByClass(JobEvent.JOB_DK_FORGE);
            if (forginJob && forginJob.LeftTime() > 0)
            {
                var goldBoostPrefab = AssetManager.Instance.HandyLoad("Prefab/City/GoldBoostResAttachment", null) as GameObject;
                GoldBoostResAttachment.GBRAData gbraData = new GoldBoostResAttachment.GBRAData();
                gbraData.remainTime = forginJob.LeftTime();
                gbraData.jobId = forginJob.GetJobID();

                CityCircleBtnPara goldSpeedBtnPara = new CityCircleBtnPara(AtlasType.Gui_2, "gold_speed_up",
                   "id_gold_speedup", new EventDelegate(this, "OnUseGoldSpeedUpBtnClicked"), true, null, goldBoostPrefab, gbraData);
                paraList.Add(goldSpeedBtnPara);
            }
        }

        paraList.Add(CCBPair["dk_forge"]);
        paraList.Add(CCBPair["dk_enhance"]);
        paraList.Add(CCBPair["dk_armory"]);
    }

    /// <summary>
    /// Id of the forge job to speed up, or 0 when the player has no knight.
    /// </summary>
    public override long SpeedUpJobID
    {
        get { return PlayerData.inst.dragonKnightData == null ? 0 : PlayerData.inst.dragonKnightData.ForgeJobId; }
    }

    /// <summary>
    /// buff is fixed at 0, so the cost is worked out from the full remaining time and the job id.
    /// Example: 600 s left gives ItemBag.CalculateCost(600, 0, jobId). The popup shows that cost in
    /// its localized text and calls ConFirmCallBack on confirm.
    /// </summary>
    private void OnUseGoldSpeedUpBtnClicked()
    {
        DragonKnightData dragonKnightData = PlayerData.inst.dragonKnightData;
        if (dragonKnightData != null)
        {
            var forginJob = JobManager.Instance.GetUnfinishedJob(dragonKnightData.ForgeJobId);
            if (forginJob)
            {
                var buff = 0;
                var leftTime = forginJob.LeftTime();
                var leftTimeAfterBuff = leftTime - buff;

                var para = new GoldConsumePopup.Parameter();
                var goldCost = ItemBag.CalculateCost(leftTimeAfterBuff, 0, forginJob.GetJobID());
                para.confirmButtonClickEvent = ConFirmCallBack;
                para.lefttime = leftTime;
                para.goldNum = goldCost;
                para.freetime = buff;
                var dict = new System.Collections.Generic.Dictionary<string, string>();
                dict.Add("num", goldCost.ToString());
                para.description = ScriptLocalization.GetWithPara("confirm_gold_spend_upgrade_instant_desc", dict, true);
                UIManager.inst.OpenPopup("GoldConsumePopup", para);
            }
        }
    }

    /// <summary>
    /// Recomputes the cost from the remaining time at the moment of confirmation rather than
    /// reusing the popup's figure. It returns without sending if the job has no time left, and
    /// otherwise posts job_id and gold to City:speedUpByGold.
    /// </summary>
    private void ConFirmCallBack()
    {
        DragonKnightData dragonKnightData = PlayerData.inst.dragonKnightData;
        if (dragonKnightData != null)
        {
            var forginJob = JobManager.Instance.GetUnfinishedJob(dragonKnightData.ForgeJobId);
            if (forginJob)
            {
                var buff = 0;
                var leftTime = forginJob.LeftTime();
                var leftTimeAfterBuff = leftTime - buff;
                if (leftTime - buff <= 0)
                {
                    return;
                }
                var goldCost = ItemBag.CalculateCost(leftTime - buff, 0, forginJob.GetJobID());
                System.Collections.Hashtable postData = new System.Collections.Hashtable();
                postData.Add("job_id", dragonKnightData.ForgeJobId);
                postData.Add("gold", goldCost);
                MessageHub.inst.GetPortByAction("City:speedUpByGold").SendRequest(postData, null, true);
            }
        }
    }

    /// <summary>
    /// Always reports the chamber as not idle.
    /// </summary>
    public override bool IsIdleState()
    {
        return false;
    }

    /// <summary>
    /// Reads the first stronghold's level and needs it above 1; otherwise it shows an unlock toast
    /// with "1" as its parameter. With a knight, the ring opens with its title and sound. Without
    /// one, the dragon guide starts unless the assistant is already running, and in that case the
    /// ring opens as usual.
    /// </summary>
    private void OnBuildingSelected()
    {
        var strongholds = PlayerData.inst.CityData.GetBuildingsByType("stronghold");
        if (strongholds[0].mLevel > 1)
        {
            var dragonKnightData = PlayerData.inst.dragonKnightData;
            if (dragonKnightData != null)
            {
                CitadelSystem.inst.OpenTouchCircle();
                CityTouchCircle.Instance.Title = Utils.XLAT("dragon_knight_chamber");
                AudioManager.Instance.StopAndPlaySound("sfx_city_click_dragon_knight_chamber");
            }
            else
            {
                if (!TinyAssistantProxy.Instance.IsRunning())
                    TinyAssistantProxy.Instance.StartDragonFinishGuide2();
                else
                {
                    CitadelSystem.inst.OpenTouchCircle();
                    CityTouchCircle.Instance.Title = Utils.XLAT("dragon_knight_chamber");
                    AudioManager.Instance.StopAndPlaySound("sfx_city_click_dragon_knight_chamber");
                }
            }
        }
        else
        {
            var display = ScriptLocalization.GetWithMultyContents("dragon_knight_unlock_tip", true, "1");
            UIManager.inst.toast.Show(display, null, 3f, false);
        }
    }

    public void OnBubbleClicked()
    {
    }
}
