/*
 * Quest dialog with tab buttons. Index 0 shows empire quests (one recommended quest plus a fixed
 * set of common quest slots) and index 2 shows alliance quests. Setting SelectedIndex to a new
 * value restyles the buttons and content panels and redraws the chosen tab. While shown it redraws
 * on quest removal and on quest claims. A claim also plays a resource effect for each resource
 * type whose reward the claim agent reports as at its maximum. Effects are created lazily, stopped
 * on show, on close and on each claim, and deleted on close.
 */
using UnityEngine;
using System.Collections.Generic;
using UI;
using DB;
using I2.Loc;

public class QuestDlg : Dialog
{
	public QuestItemRenderer[] commonQuests;
	public QuestItemRenderer recommendQuest;
	public UIButton empireSelctedBt;
	public UIButton empireNormalBt;
	public UIButton dailySelctedBt;
	public UIButton dailyNormalBt;
	public UIButton allianceSelctedBt;
	public UIButton allianceNormalBt;
	public UIButton vipSelctedBt;
	public UIButton vipNormalBt;
	public GameObject recommendContent;
	public GameObject commonContent;
	public GameObject recommendFinish;
	public GameObject commonFinish;
	public GameObject empireContent;
	public GameObject allianceContent;
	public AllianceQuestDlg allianceQuestDlg;
	public UILabel title;

	private IVfx foodEffect;
	private IVfx woodEffect;
	private IVfx oreEffect;
	private IVfx silverEffect;
	
	const string food_vfxPath = "Prefab/VFX/fx_acquire_wheat";
	const string wood_vfxPath = "Prefab/VFX/fx_acquire_wood";
	const string ore_vfxPath = "Prefab/VFX/fx_acquire_mineral";
	const string silver_vfxPath = "Prefab/VFX/fx_acquire_coin";

	/// <summary>
	/// -1 means no tab; OnHide resets it to -1 so the next OnShow sets 0 through the setter and
	/// redraws even if 0 was selected before.
	/// </summary>
	private int _selectedIndex = -1;
	public int SelectedIndex
	{
		get
		{
			return _selectedIndex;
		}

		set
		{
			// Assigning the current value does nothing, so reselecting the open tab does not
			// redraw.
			if(_selectedIndex != value)
			{
				_selectedIndex = value;
				ResetButton();
				UpdateUI();
			}
		}
	}
	
	/// <summary>
	/// Starts from a default with the empire button selected and the others normal, then for
	/// indexes above 0 flips the empire button to normal and selects the matching one. Both content
	/// panels are hidden first and only 0 and 2 turn one back on, so 1 and 3 show no content panel.
	/// </summary>
	private void ResetButton()
	{
		SetItemVisiable(empireSelctedBt, true);
		SetItemVisiable(empireNormalBt, false);
		SetItemVisiable(dailySelctedBt, false);
		SetItemVisiable(dailyNormalBt, true);
		SetItemVisiable(allianceSelctedBt, false);
		SetItemVisiable(allianceNormalBt, true);
		SetItemVisiable(vipSelctedBt, false);
		SetItemVisiable(vipNormalBt, true);

		if(SelectedIndex > 0)
		{
			SetItemVisiable(empireSelctedBt, false);
			SetItemVisiable(empireNormalBt, true);
		}
		NGUITools.SetActive(empireContent, false);
		NGUITools.SetActive(allianceContent, false);

		switch(_selectedIndex)
		{
		case 0:
			NGUITools.SetActive(empireContent, true);
			NGUITools.SetActive(allianceContent, false);
			break;
		case 1:
			SetItemVisiable(dailySelctedBt, true);
			SetItemVisiable(dailyNormalBt, false);
			break;
		case 2:
			SetItemVisiable(allianceSelctedBt, true);
			SetItemVisiable(allianceNormalBt, false);
			NGUITools.SetActive(empireContent, false);
			NGUITools.SetActive(allianceContent, true);
			break;
		case 3:
			SetItemVisiable(vipSelctedBt, true);
			SetItemVisiable(vipNormalBt, false);
			break;
		}
	}

	void Start()
	{
	}

	void CreateFakeDatas()
	{
		if(ConfigManager.inst.DB_AllianceQuest == null)
		{
			ConfigManager.inst.DB_AllianceQuest = new ConfigAllianceQuest();
		}
		for( int i = 0 ; i < 5 ; i++)
		{
			long questId = ClientIdCreater.CreateLongId(ClientIdCreater.IdType.ITEM);
			ConfigManager.inst.DB_AllianceQuest.CreateFakeData(questId);
			DBManager.inst.DB_Local_TimerQuest.CreateFakeData(questId, TimerQuestData.QuestStatus.STATUS_ACTIVE);			
		}		
	}

	void SetItemVisiable(MonoBehaviour item, bool visable = false)
	{
		NGUITools.SetActive(item.gameObject, visable);
	}

	public override void OnShow (UIControler.UIParameter orgParam)
	{
		base.OnShow (orgParam);
		// Effects left playing from a previous claim are stopped each time the dialog is shown.
		StopParticle();
		AddEventHandler();	
		if(SelectedIndex < 0)
		{
			SelectedIndex = 0;
		}
	}

	public override void OnHide (UIControler.UIParameter orgParam)
	{
		base.OnHide (orgParam);
		RemoveEventHandler();
		_selectedIndex = -1;
	}

	public override void OnClose (UIControler.UIParameter orgParam)
	{		
		// Renderers, the alliance list and the effects are released before the base close runs.
		Clear ();
		allianceQuestDlg.Clear();
		StopParticle();
		DestroyEffect ();

		base.OnClose (orgParam);
	}

	void DestroyEffect()
	{
		if (foodEffect != null)
		{
			VfxManager.Instance.Delete(foodEffect.Guid);
		}
		if (woodEffect != null)
		{
			VfxManager.Instance.Delete(woodEffect.Guid);
		}
		if (oreEffect != null)
		{
			VfxManager.Instance.Delete(oreEffect.Guid);
		}
		if (silverEffect != null)
		{
			VfxManager.Instance.Delete(silverEffect.Guid);
		}
		// Fields are nulled so a later claim creates new effects instead of playing deleted ones.
		foodEffect = null;
		woodEffect = null;
		oreEffect = null;
		silverEffect = null;
	}

	void AddEventHandler()
	{
		DBManager.inst.DB_Quest.onDataRemoved += Refresh;
		PlayerData.inst.QuestManager.OnQuestClaimed += ClaimHandler;
	}

	void Refresh(long id)
	{
		UpdateUI();
	}

	void RemoveEventHandler()
	{
		DBManager.inst.DB_Quest.onDataRemoved -= Refresh;
		PlayerData.inst.QuestManager.OnQuestClaimed -= ClaimHandler;
	}

	void Clear()
	{
		for(int i = 0 ; i < commonQuests.Length ; i++)
		{
			commonQuests[i].Clear();
		}
		recommendQuest.Clear();
	}

	void UpdateUI()
	{
		// Only indexes 0 and 2 redraw; 1 and 3 have no content here.
		switch(SelectedIndex)
		{
		case 0:
			RefreshEmpireQuest();
			break;
		case 2:
			RefreshAllainceQuest();
			break;
		}
	}

	void RefreshAllainceQuest()
	{
		title.text = ScriptLocalization.Get("id_uppercase_alliance_quests",true);
		allianceQuestDlg.Clear();
		allianceQuestDlg.StartLoadAllainceQuest();
	}

	void RefreshEmpireQuest()
	{
		// With no recommended quest, a finished marker replaces the recommended slot; the common
		// list below follows the same pattern.
		if(DBManager.inst.DB_Quest.RecommendQuest == null)
		{
			NGUITools.SetActive(recommendFinish, true);
			NGUITools.SetActive(recommendContent, false);
		}else
		{
			NGUITools.SetActive(recommendFinish, false);
			NGUITools.SetActive(recommendContent, true);		
			recommendQuest.SetData(DBManager.inst.DB_Quest.RecommendQuest.QuestID);
		}

		title.text = ScriptLocalization.Get("id_uppercase_quests",true);

	    
                List<QuestData2> quests = DBManager.inst.DB_Quest.CommonQuests;
		if(quests == null || quests.Count == 0)
		{
			NGUITools.SetActive(commonFinish, true);
			NGUITools.SetActive(commonContent, false);
		}else
		{
			NGUITools.SetActive(commonFinish, false);
			NGUITools.SetActive(commonContent, true);
			// Slots beyond the quest count are hidden, e.g. 5 slots and 3 quests show slots 0-2
			// and hide 3-4; quests beyond the slot count are not shown.
			for(int i = 0 ; i < commonQuests.Length ; i++)
			{
				QuestItemRenderer renderer = commonQuests[i];
				if(i < quests.Count)
				{
					NGUITools.SetActive(renderer.gameObject, true);
					renderer.SetData(quests[i].QuestID);
				}else
				{
					NGUITools.SetActive(renderer.gameObject, false);
				}
			}
		}
                
	}

	public void SelectedEmpireQuest()
	{
		SelectedIndex = 0;
	}

	/// <summary>
	/// The daily, alliance and VIP buttons only show a coming-soon notice and leave SelectedIndex
	/// unchanged, so these handlers reach only the empire tab.
	/// </summary>
	public void SelectedDailyQuest()
	{
		Utils.PopUpCommingSoon();
	}

	public void SelectedAllainceQuest()
	{
		Utils.PopUpCommingSoon();
	}

	public void SelectedVIPQuest()
	{
		Utils.PopUpCommingSoon();
	}

	private void StopParticle()
	{
		if (foodEffect != null)
		{
			foodEffect.Stop();
		}
		if (woodEffect != null)
		{
			woodEffect.Stop();
		}
		if (oreEffect != null)
		{
			oreEffect.Stop();
		}		
		if (silverEffect != null)
		{
			silverEffect.Stop();
		}
	}

	/// <summary>
	/// Each effect is created on first need and then reused. All four are stopped first so that
	/// only the resources at max on this claim play, each at this dialog's transform.
	/// </summary>
	private void ClaimHandler(QuestRewardAgent agent)
	{
		StopParticle ();
		if (agent.FoodRewardMax())
		{
			if (foodEffect == null)
			{
				foodEffect = VfxManager.Instance.Create(food_vfxPath);				
			}
			foodEffect.Play(transform);
		}
		if (agent.WoodRewardMax())
		{
			if (woodEffect == null)
			{
				woodEffect = VfxManager.Instance.Create(wood_vfxPath);
			}
			woodEffect.Play(transform);
		}
		if (agent.OreRewardMax())
		{
			if (oreEffect == null)
			{
				oreEffect = VfxManager.Instance.Create(ore_vfxPath);
			}
			oreEffect.Play(transform);
		}
		if (agent.SilverRewardMax())
		{
			if (silverEffect == null)
			{
				silverEffect = VfxManager.Instance.Create(silver_vfxPath);
			}
			silverEffect.Play(transform);
		}

		// Redraws the current tab after the effects start.
		UpdateUI ();
	}
	
}
