/*
 * Coordinates quest events for the rest of the game: it listens to quest data changes, tracks the
 * recommended quest, sends reward-claim requests to the server and plays the reward animation once
 * a claim succeeds. Init subscribes UpdateHandler to DB_Quest changes. Each change goes to
 * NoticeQuestFinish, which raises OnQuestCompleted and OnQuestCompletedCountChanged and refreshes
 * the recommendation. The claim methods share one pattern: send a request, and only on a true
 * result fill RewardsCollectionAnimator, play it, then chain story, dialog or tutorial popups
 * through close callbacks. The datas dictionary is a separate key/value store read and written
 * through GetValue and SetValue.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using UI;
using DB;

public class QuestManager
{
    /// <summary>
    /// Starts as null, so it must be assigned before keys, GetValue or SetValue are used.
    /// </summary>
    public Dictionary<string, long> datas = null;
    /// <summary>
    /// Returns the live key view of datas, so keys added later by GetValue show up in it.
    /// </summary>
    public Dictionary<string, long>.KeyCollection keys {	get { return datas.Keys; } }
    public event System.Action<long>  OnQuestCompleted;

    public event System.Action<long> OnRecommendQuestChanged;
    public event System.Action<int> OnQuestCompletedCountChanged;
    public event System.Action<QuestRewardAgent> OnQuestClaimed;
    public event System.Action<long> OnAllianceQuestStart;
    public event System.Action<long> OnAllianceQuestEnd;

    //推荐任务
    long _recommendQuest = -1;
    /// <summary>
    /// Holds -1 when no quest is recommended; only ResetRecommendedQuest changes it.
    /// </summary>
    public long RecommendQuestID{ get{ return _recommendQuest;} }

    /// <summary>
    /// Walks every local timer quest in list order and keeps overwriting the result, so with
    /// several active quests the last one wins; returns -1 when none is active.
    /// </summary>
    public long GetStartingAllianceQuest()
    {
        List<long> totalQests = DBManager.inst.DB_Local_TimerQuest.GetTotalQuests();
        long result = -1;
        foreach (long quest in totalQests)
        {
            DB.TimerQuestData entity = DBManager.inst.DB_Local_TimerQuest.Get(quest);
            if (entity.status == DB.TimerQuestData.QuestStatus.STATUS_ACTIVE)
            {
                result = quest;
            }
        }

        return result;
    }

    /// <summary>
    /// Only relays the id to OnAllianceQuestStart subscribers; nothing is stored.
    /// </summary>
    public void Public_StartAllianceQuest(long questId)
    {
        if (OnAllianceQuestStart != null)
            OnAllianceQuestStart(questId);
    }

    public void Public_AllianceQuestEnd(long questId)
    {
        if (OnAllianceQuestEnd != null)
            OnAllianceQuestEnd(questId);
    }
 
    /// <summary>
    /// Unsubscribing first means calling Init more than once leaves exactly one UpdateHandler
    /// subscription rather than stacking duplicates.
    /// </summary>
    public void Init()
    {
        RemoveEventHandler();

        DBManager.inst.DB_Quest.onDataChanged += UpdateHandler;
    }

    void AddEventHandler()
    {
        DBManager.inst.DB_Quest.onDataChanged += UpdateHandler;
    }

    /// <summary>
    /// Fires on every DB_Quest change, including changes that do not finish a quest;
    /// NoticeQuestFinish does the filtering.
    /// </summary>
    void UpdateHandler(long questId)
    {
        QuestData2 quest = DBManager.inst.DB_Quest.Get(questId);
        NoticeQuestFinish(quest);
    }

    void RemoveEventHandler()
    {
        DBManager.inst.DB_Quest.onDataChanged -= UpdateHandler;
    }

    public void LoadData(object data)
    {

    }

    /// <summary>
    /// Clears the id to -1, then takes the current recommended quest's id if there is one.
    /// OnRecommendQuestChanged is raised on every call, even when the id ends up the same as
    /// before.
    /// </summary>
    void ResetRecommendedQuest()
    {
        QuestData2 quest = DBManager.inst.DB_Quest.RecommendQuest;
        _recommendQuest = -1;
        if (quest != null && _recommendQuest != quest.QuestID)
        {
            _recommendQuest = quest.QuestID;
        }
        if (OnRecommendQuestChanged != null)
            OnRecommendQuestChanged(_recommendQuest);
    }
    /// <summary>
    /// Only quests with status 1 can be claimed; a quest absent from the quest table is claimed as
    /// a timer quest.
    /// </summary>
    public void ClaimQuest(long questId)
    {
        // A quest found in DB_Quest must be finished to go on; a quest id absent there falls
        // through to the timer-quest branch.
        QuestData2 quest = DBManager.inst.DB_Quest.Get(questId);
        if (quest != null && quest.Status != (int)Quest_Status.finished)
            return;

        string action = string.Empty;
        TimerQuestData timerQuest = DBManager.inst.DB_Local_TimerQuest.Get(questId);
        if (quest != null)
        {
            // Only quest types 1 and 2 get an action name; other types keep the empty action.
            switch(quest.Type)
            {
                case 1:
                case 2:
                    action = "Quest:collectEmpireQuestReward";
                    break;
            }
            
            // The local quest is marked claimed here, before the server answers; the reward
            // display below still waits for a true response.
            quest.Claim();
        }
        else if (timerQuest != null)
        {
            action = "Quest:collectTimerQuestReward";
        }
        MessageHub.inst.GetPortByAction(action).SendRequest(Utils.Hash(
            "quest_id", questId,
            "city_id", PlayerData.inst.cityId),
            (bool ret, object data) =>
            {
                if (ret)
                {
                    // The quest's own reward agent is preferred; the timer quest's agent is used
                    // only when the id is not in DB_Quest.
                    QuestRewardAgent agent = null;
                    if (quest != null)
                        agent = quest.RewardAgent;
                    else if (timerQuest != null)
                        agent = timerQuest.RewardAgent;
                    SendClaimEventHandler(agent);
                    if (OnQuestCompletedCountChanged != null)
                        OnQuestCompletedCountChanged(GetCompleteQuestsNumber());
                    ResetRecommendedQuest();

                    AudioManager.Instance.PlaySound("sfx_claim", false);
                    // Clearing before adding stops entries from an earlier claim from being
                    // animated again.
                    RewardsCollectionAnimator.Instance.Clear();

                    // The reward display is rebuilt from static config data, not from the server
                    // response.
                    QuestInfo Info = ConfigManager.inst.DB_Quest.GetData(questId);

                    // A reward slot counts only when its id is nonzero. For example, Reward_ID_1 =
                    // 5 with Reward_Value_1 = 3 adds one item entry with count 3 and the icon of
                    // config item 5.
                    if (Info.Reward_ID_1 != 0)
                    {
                        long internalId1 = Info.Reward_ID_1;
                        int numer1 = Info.Reward_Value_1;
                        ItemStaticInfo itemInfo1 = ConfigManager.inst.DB_Items.GetItem(internalId1);
                        ItemRewardInfo.Data ird1 = new ItemRewardInfo.Data();
                        ird1.count = numer1;
                        ird1.icon = itemInfo1.ImagePath;
                        RewardsCollectionAnimator.Instance.items.Add(ird1);
                    }

                    if (Info.Reward_ID_2 != 0)
                    {
                        int internalId2 = Info.Reward_ID_2;
                        int numer2 = Info.Reward_Value_2;
                        ItemStaticInfo itemInfo2 = ConfigManager.inst.DB_Items.GetItem(internalId2);
                        ItemRewardInfo.Data ird2 = new ItemRewardInfo.Data();
                        ird2.count = numer2;
                        ird2.icon = itemInfo2.ImagePath;
                        RewardsCollectionAnimator.Instance.items.Add(ird2);
                    }

                    // Each of the five resource payouts adds an entry only when positive. For
                    // example, Food_Payout = 100 with the rest 0 adds a single Food entry of 100.
                    if (Info.Food_Payout > 0)
                    {
                        ResRewardsInfo.Data rrd = new ResRewardsInfo.Data();
                        rrd.count = Info.Food_Payout;
                        rrd.rt = ResRewardsInfo.ResType.Food;
                        RewardsCollectionAnimator.Instance.Ress.Add(rrd);
                    }

                    if (Info.Silver_Payout > 0)
                    {
                        ResRewardsInfo.Data rrd = new ResRewardsInfo.Data();
                        rrd.count = Info.Silver_Payout;
                        rrd.rt = ResRewardsInfo.ResType.Silver;
                        RewardsCollectionAnimator.Instance.Ress.Add(rrd);
                    }

                    if (Info.Ore_Payout > 0)
                    {
                        ResRewardsInfo.Data rrd = new ResRewardsInfo.Data();
                        rrd.count = Info.Ore_Payout;
                        rrd.rt = ResRewardsInfo.ResType.Ore;
                        RewardsCollectionAnimator.Instance.Ress.Add(rrd);
                    }

                    if (Info.Wood_Payout > 0)
                    {
                        ResRewardsInfo.Data rrd = new ResRewardsInfo.Data();
                        rrd.count = Info.Wood_Payout;
                        rrd.rt = ResRewardsInfo.ResType.Wood;
                        RewardsCollectionAnimator.Instance.Ress.Add(rrd);
                    }

                    if (Info.Gold_PayOut > 0)
                    {
                        ResRewardsInfo.Data rrd = new ResRewardsInfo.Data();
                        rrd.count = Info.Gold_PayOut;
                        // Gold payout is shown as the Coin resource type.
                        rrd.rt = ResRewardsInfo.ResType.Coin;
                        RewardsCollectionAnimator.Instance.Ress.Add(rrd);
                    }

                    // Resources and items are both played only after every entry has been added.
                    RewardsCollectionAnimator.Instance.CollectResource(false);
                    RewardsCollectionAnimator.Instance.CollectItems(false);
                }
            }, true);
    }

    /// <summary>
    /// When there are no dialog ids, the handler runs right away, so callers can always chain the
    /// next step through handler whether or not a popup appears.
    /// </summary>
    public void OpenNpcDialog(List<long> dialgos, System.Action handler = null)
    {
        if (dialgos!=null && dialgos.Count>0)
        {
            NpcDialogPopup.Parameter parameter = new NpcDialogPopup.Parameter();
            parameter.dialogIds = dialgos;
            parameter.onCloseHandler = handler;
            UIManager.inst.OpenPopup("GroupQuest/NpcDialogPopup", parameter);
        }
        else
        {
            if(handler!=null)
            {
                handler();
            }
        }
    }

    /// <summary>
    /// Items are shown only for ConsumableReward entries with IsTexture set, and resources only for
    /// ResourceReward; any other reward kind is skipped.
    /// </summary>
    void DisplayReward(List<QuestReward> rewards)
    {
        AudioManager.Instance.PlaySound("sfx_claim", false);
        RewardsCollectionAnimator.Instance.Clear();
        for (int i = 0; i < rewards.Count; ++i)
        {
            QuestReward reward = rewards[i];

            if (reward.IsTexture && reward is ConsumableReward)
            {
                ItemRewardInfo.Data ird = new ItemRewardInfo.Data();
                ird.count = reward.GetValue();
                ird.icon = reward.GetRewardIconName();
                RewardsCollectionAnimator.Instance.items.Add(ird);
            }
            else if (reward is ResourceReward)
            {
                ResourceReward resourceReward = reward as ResourceReward;
                ResRewardsInfo.Data rrd = new ResRewardsInfo.Data();
                rrd.count = reward.GetValue();
                rrd.rt = ResRewardsInfo.GetEnumType(resourceReward.type);
                RewardsCollectionAnimator.Instance.Ress.Add(rrd);
            }
        }
        RewardsCollectionAnimator.Instance.CollectResource(false);
        RewardsCollectionAnimator.Instance.CollectItems(false);
    }
    /// <summary>
    /// The flow is: rewards, then the end-story popup, then NPC dialogs, then handler. Each step
    /// starts from the previous popup's close callback.
    /// </summary>
    public void ClaimGroupItemQuest(long questId, System.Action handler)
    {
        var quest = DBManager.inst.DB_Quest.Get(questId);

        var rewards = QuestGroupReward.CreateReward(questId);

        // In debug test mode the server request is skipped and the quest's rewards and popups are
        // shown locally.
        if (Utils.IsDebugTest)
        {
            DisplayReward(quest.Rewards);
            ShowNpcIllustrition(quest.Info.AnimationParams, quest.Info.endBackgroundImageNew, 
                quest.Info.EndBackgroundImagePathNew, quest.Info.LocEndDescNew, () =>
            {
                OpenNpcDialog(quest.Info.GetDialogues(), handler);
            });
        }
        else
        {
            MessageHub.inst.GetPortByAction("Quest:collectGroupQuestMainReward").SendRequest(Utils.Hash(
                "quest_id", questId), 
                (bool ret, object data) =>
                {
                    if(ret)
                    {
                        DisplayReward(quest.Rewards);

                        ShowNpcIllustrition(quest.Info.AnimationParams, quest.Info.endBackgroundImageNew, 
                            quest.Info.EndBackgroundImagePathNew, quest.Info.LocEndDescNew, () =>
                         {
                             OpenNpcDialog(quest.Info.GetDialogues(), handler); 
                         });
                    }
                }, true);
        }

	
      
    }
    /// <summary>
    /// Whether the popup opens depends on configedImage, but the popup displays imagePath. Without
    /// a configured image, closeHandler runs at once so the chain continues.
    /// </summary>
    public void ShowNpcIllustrition(string[] animationParams, string configedImage, string imagePath, string story, Action closeHandler)
    {
        if(!string.IsNullOrEmpty(configedImage))
        {
            NpcStoryPopup.Parameter parameter = new NpcStoryPopup.Parameter();
            parameter.image = imagePath;
            parameter.story = story;
            parameter.animationParam = animationParams;
            parameter.OnCloseHandler = closeHandler;
            UIManager.inst.OpenPopup("GroupQuest/QuestStoryPopup", parameter);
        }
        else
        {
            if (closeHandler != null)
            {
                closeHandler();
            }
        }
    }

    /// <summary>
    /// The group config is looked up from the first group quest's groupId, so all quests in
    /// GroupQuests are treated as one group.
    /// </summary>
    public void ClaimGroupQuestV2()
    {
        var questList = DBManager.inst.DB_Quest.GroupQuests;

        if (questList.Count < 1)
        {
            return;
        }

        var groupQuestInfo = ConfigManager.inst.DB_QuestGroup.GetData(questList[0].Info.groupId);
        var rewards = QuestGroupReward.CreateReward(questList[0].QuestID);

        // The debug path neither checks IsGroupQuestsComplete nor contacts the server.
        if (Utils.IsDebugTest)
        {
            DisplayReward(groupQuestInfo.GetRewards());
            ShowNpcIllustrition(groupQuestInfo.AnimationParams, groupQuestInfo.EndBackgroundImageNew, 
                groupQuestInfo.EndBackgroundImagePathNew, groupQuestInfo.LocEndDescNew, () =>
            {
                OpenNpcDialog(groupQuestInfo.GetDialogues(), () =>
                {
                    OpenGroupQuest();
                });
            });
        }
        else
        {
            // The server request is sent only when every quest in the current group is complete.
            if (!DBManager.inst.DB_Quest.IsGroupQuestsComplete())
            {
                return;
            }
            MessageHub.inst.GetPortByAction("Quest:collectGroupQuestReward").SendRequest(Utils.Hash(
                "group_id", DBManager.inst.DB_Quest.CurrentGroupQuestID),
                (bool ret, object data) =>
                {
                    if (ret)
                    {
                        DisplayReward(groupQuestInfo.GetRewards());

                        ShowNpcIllustrition(groupQuestInfo.AnimationParams, groupQuestInfo.EndBackgroundImageNew, 
                            groupQuestInfo.EndBackgroundImagePathNew, groupQuestInfo.LocEndDescNew, () =>
                         {
                             // The follow-up after the story depends on rank. Rank 4 shows dialogs
                             // and then the dragon tutorial. Rank 6 and above goes to the
                             // DoomPlanPayload detail, and does nothing when its icon is hidden.
                             // Any other rank shows dialogs and then reopens the group quest
                             // popup.
                             if (groupQuestInfo.Rank == 4)
                             {
                                 OpenNpcDialog(groupQuestInfo.GetDialogues(), () =>
                                 {
                                     NewTutorial.Instance.TriggerCollectDragonTutorial();
                                 });
                             }
                             else if (groupQuestInfo.Rank >= 6)
                             {
                                 if (DoomPlanPayload.Instance.ShowIcon())
                                 {
                                     DoomPlanPayload.Instance.OpenDetail(true, groupQuestInfo.GetDialogues());
                                 }
                             }
                             else
                             {
                                 OpenNpcDialog(groupQuestInfo.GetDialogues(), () =>
                                 {
                                     OpenGroupQuest();
                                 }); 
                             }
                         }
                        );

                        // This switch runs right after the story popup is requested, not when it
                        // closes, so rank 1 and rank 5 effects start while the popup is still
                        // open.
                        switch (groupQuestInfo.Rank)
                        {
                            case 1:
                                BeginnerAssistant.Instance.LoadData();
                                break;
                            case 5:
                                NewTutorial.Instance.TriigerBattleComingTutorial();
                                break;
                        }
                    }
                }, true
            );
                
        }

		
    }

    /// <summary>
    /// The popup opens only while group quests exist, so an exhausted group leaves the UI closed.
    /// </summary>
    public void OpenGroupQuest()
    {
        var questList = DBManager.inst.DB_Quest.GroupQuests;

        if (questList.Count < 1)
        {
            return;
        }

        UIManager.inst.OpenPopup("GroupQuest/GroupQuestPopupV2", null);
    }

    public void ClaimGroupQuest(System.Action onSuccess)
    {
        var questList = DBManager.inst.DB_Quest.GroupQuests;

        if (questList.Count < 1)
            return;

        // Rewards are built before the request, and the callback captures them for display.
        var rewards = QuestGroupReward.CreateReward(questList[0].QuestID);

        if (!DBManager.inst.DB_Quest.IsGroupQuestsComplete())
        {
            return;
        }

        MessageHub.inst.GetPortByAction("Quest:collectGroupQuestReward").SendRequest(Utils.Hash(
            "group_id", DBManager.inst.DB_Quest.CurrentGroupQuestID),
            (bool ret, object data) =>
            {
                if (ret)
                {
                    AudioManager.Instance.PlaySound("sfx_claim", false);
                    RewardsCollectionAnimator.Instance.Clear();

                    for (int i = 0; i < rewards.Count; ++i)
                    {
                        // Every reward is read as a ConsumableReward, and its icon comes from the
                        // item config, so this path shows items only.
                        ConsumableReward reward = rewards[i] as ConsumableReward;
                        long internalId = reward.consumableItem.internalId;
                        int numer = reward.value;
                        ItemStaticInfo itemInfo = ConfigManager.inst.DB_Items.GetItem(internalId);
                        ItemRewardInfo.Data ird = new ItemRewardInfo.Data();
                        ird.count = numer;
                        ird.icon = itemInfo.ImagePath;
                        RewardsCollectionAnimator.Instance.items.Add(ird);
                    }
                    RewardsCollectionAnimator.Instance.CollectResource(false);
                    RewardsCollectionAnimator.Instance.CollectItems(false);

                    // onSuccess runs only after a true server result and after the animation has
                    // been queued.
                    if(onSuccess!=null)
                    {
                        onSuccess();
                    }
                }
            }, true
        );
    }

    public void SendClaimEventHandler(QuestRewardAgent agent)
    {
        if (OnQuestClaimed != null)
            OnQuestClaimed(agent);
    }

    public void PlayEffect(int questId, Transform target, bool playMax = true)
    {
    }
    public void RemoveQuestFromObserver(QuestData2 quest)
    {
    }
    /// <summary>
    /// 获取当前值
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public long GetValue(string key)
    {
        if (key == null)
        {
            return long.MinValue;
        }
        if (datas.ContainsKey(key) == true)
        {
            return datas[key];
        }
        else
        {
            datas.Add(key, 0);
            return 0;
        }
    }

    /// <summary>
    /// Only existing keys are updated; an unknown key returns false and stores nothing. For
    /// example, SetValue("a", 5) on a fresh store returns false unless GetValue("a") ran first.
    /// </summary>
    public bool SetValue(string key, long value)
    {
        if (datas.ContainsKey(key) == true)
        {
            datas[key] = value;
            return true;
        }
        return false;
    }

    public int GetCompleteQuestsNumber()
    {
        return DBManager.inst.DB_Quest.CompletedCount;
    }

    /// <summary>
    /// Unfinished quests are ignored. OnQuestCompleted fires before the count event. The
    /// recommendation is recalculated only when the finished quest was the recommended one.
    /// </summary>
    public void NoticeQuestFinish(QuestData2 quest)
    {
        if (quest.Status != (int)Quest_Status.finished)
            return;

        if (OnQuestCompleted != null)
            OnQuestCompleted(quest.QuestID);

        if (OnQuestCompletedCountChanged != null)
            OnQuestCompletedCountChanged(GetCompleteQuestsNumber());


        if (quest.QuestID == _recommendQuest)
        {
            ResetRecommendedQuest();
        }
    }

    /// <summary>
    /// Looks in the quest config first and falls back to the group-main config; returns null when
    /// neither has the id.
    /// </summary>
    public QuestInfo GetData(int internalId)
    {
        QuestInfo info = ConfigManager.inst.DB_Quest.GetData(internalId);
        if (info == null)
        {
          info = ConfigManager.inst.DB_QuestGroupMain.GetData(internalId);
        }
        return info;
    }
}
