/*
 * Shows the dragon lair. Before a dragon exists it shows an egg model, loaded asynchronously, with
 * a timer bar, plus a collect bubble once progress reaches 1. Afterwards it shows an animated
 * dragon model. Quest and city-map change events re-run CollectionDragon and the egg view update.
 * Collecting calls the dragon controller, whose callback plays the egg's hatch effect, swaps the
 * egg for the dragon and opens the naming popup. Dispose closes the bubble, unhooks events and
 * destroys the spawned objects.
 */
using DB;
using UI;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BuildingControllerDragonLair : BuildingControllerNew
{
	public GameObject eggroot;
	public GameObject dragonroot;
	public GameObject collectionroot;

	private GameObject dragonegg;
	public const string dragoneggpath = "Prefab/City/dragonegg";
	CityTimerbar _timer;
	DragonTimerBar _dragonTimerBar;
	CollectionUI collectionUI;
	DragonCityAnimationController dragonmotionroot;
	DragonView _dragonView;
	public const string dragonmotionpath = "Prefab/City/CityDragonMotionPath";

	/// <summary>
	/// The base buttons come first. Skill buttons are inactive until a dragon exists, and the
	/// phantom button follows its own availability check.
	/// </summary>
	override public void AddActionButton(ref List<CityCircleBtnPara> paraList)
	{
		base.AddActionButton(ref paraList);
		paraList.Add(CCBPair["dragonPhantom"]);
		paraList.Add(CCBPair["dragonSkillEnhance"]);
		paraList.Add(CCBPair["dragonSkill"]);
		if (PlayerData.inst.dragonData == null)
		{
			CCBPair["dragonSkillEnhance"].isActive = false;
			CCBPair["dragonSkill"].isActive = false;
		}
		else
		{
			CCBPair["dragonSkillEnhance"].isActive = true;
			CCBPair["dragonSkill"].isActive = true;
		}
		CCBPair["dragonPhantom"].isActive = DragonPhantomUtils.CheckPhantomAvailable();
	}

	/// <summary>
	/// Refreshes the dragon's city animation on re-enable when the dragon model exists.
	/// </summary>
	void OnEnable()
	{
		if (null != dragonmotionroot)
		{
			dragonmotionroot.Refresh();
		}
	}
	override public void InitBuilding()
	{
		base.InitBuilding();
		DBManager.inst.DB_CityMap.onDataChanged += OnCityDataChange;
		DBManager.inst.DB_Quest.onDataChanged += OnQuestDataChanged;
		// The egg arrives later through InitDragonEgg, so dragonegg stays null until then and the
		// handlers check for that.
		if (PlayerData.inst.dragonData == null)
		{
			AssetManager.Instance.LoadAsync(dragoneggpath, InitDragonEgg);
			CreateDragonTimerBar();
		}
		else
		{
			InitDragon();
		}
	}

	/// <summary>
	/// The bar is created once and then refreshed. It shows only while the building isn't under
	/// construction and no dragon exists; otherwise it is hidden, not destroyed.
	/// </summary>
	void CreateEggTimerBar()
	{
		if (!mBuildingItem.mInBuilding && PlayerData.inst.dragonData == null) //无龙侧时在建造状态不显示时间条
		{
			if (_timer == null)
			{
				GameObject prefab = AssetManager.Instance.HandyLoad("Prefab/City/CityTimerbar") as GameObject;
				if (null != prefab)
				{
					prefab = Utils.DuplicateGOB(prefab, transform, true);
					prefab.name = "DraongEggBar";
					prefab.transform.parent = transform;
					prefab.transform.localPosition = Vector3.zero;
					prefab.transform.localRotation = Quaternion.identity;
					prefab.transform.localScale = Vector3.one;
					prefab.SetActive(true);
					CityTimerbar bar = prefab.GetComponent<CityTimerbar>();
					bar.Open(this.transform);
					bar.RefreshDragonLabel();
					_timer = bar;
				}
			}
			_timer.RefreshDragonLabel();
		}
		else
		{
			if (_timer != null)
			{
				Utils.SetActive(_timer.gameObject, false);
			}
		}
	}

	/// <summary>
	/// Adds the dragon timer bar as a child scaled 1.7 on x and y, initialises it, and unloads the
	/// prefab asset.
	/// </summary>
	void CreateDragonTimerBar()
	{
		GameObject bar = AssetManager.Instance.Load("Prefab/City/DragonTimerBar") as GameObject;
		bar = NGUITools.AddChild(gameObject, bar);
		bar.transform.localScale = new Vector3(1.7f, 1.7f, 1f);
		_dragonTimerBar = bar.GetComponent<DragonTimerBar>();
		_dragonTimerBar.Init();
		AssetManager.Instance.UnLoadAsset("Prefab/City/DragonTimerBar");
	}

	public override void Dispose()
	{
		base.Dispose();

		if (null != collectionUI)
		{
			collectionUI.Close();
			collectionUI = null;
		}
		DBManager.inst.DB_CityMap.onDataChanged -= OnCityDataChange;
		DBManager.inst.DB_Quest.onDataChanged -= OnQuestDataChanged;
		if (null != dragonmotionroot)
		{
			dragonmotionroot.Dispose();
			dragonmotionroot.transform.parent = null;
			GameObject.Destroy(dragonmotionroot.gameObject);
			dragonmotionroot = null;
		}
		if (null != dragonegg)
		{
			GameObject.Destroy(dragonegg);
			dragonegg = null;
		}
		if (null != _dragonTimerBar)
		{
			_dragonTimerBar.Dispose();
			GameObject.Destroy(_dragonTimerBar.gameObject);
			_dragonTimerBar = null;
		}
	}

	/// <summary>
	/// Only map changes for this lair's own building re-check collection.
	/// </summary>
	private void OnCityDataChange(DB.CityMapData data)
	{
		if (mBuildingItem != null && data.buildingId == mBuildingItem.mID)
		{
			CollectionDragon();
		}
	}

	private void OnQuestDataChanged(long questId)
	{
		CollectionDragon();
		UpdatedDragonEggView();
	}

	/// <summary>
	/// Rank 3 shows the broken egg. Rank 4 shows the repaired egg, or the complete egg once the
	/// group's quests are complete. Rank 5 and above stops the dragon's animators and fixes its
	/// pose. Ranks below 3 change nothing. Example: rank 4 with isComplete false shows only
	/// repaireDragonEgg.
	/// </summary>
	void UpdatedDragonEggView(long rank, bool isComplete)
	{
		if (rank == 3 && null != dragonegg)
		{
			dragonegg.SetActive(true);
			DragonEgg deobj = dragonegg.GetComponent<DragonEgg>();
			deobj.brokenDragonEgg.SetActive(true);
			deobj.repaireDragonEgg.SetActive(false);
			deobj.completeDragonEgg.SetActive(false);
			deobj.updateingObj.SetActive(false);
		}
		if (rank == 4)
		{
			if (isComplete)
			{
				if (null != dragonegg)
				{
					dragonegg.SetActive(true);
					DragonEgg deobj = dragonegg.GetComponent<DragonEgg>();
					deobj.brokenDragonEgg.SetActive(false);
					deobj.repaireDragonEgg.SetActive(false);
					deobj.completeDragonEgg.SetActive(true);
					deobj.updateingObj.SetActive(false);
				}
			}
			else
			{
				if (null != dragonegg)
				{
					dragonegg.SetActive(true);
					DragonEgg deobj = dragonegg.GetComponent<DragonEgg>();
					deobj.brokenDragonEgg.SetActive(false);
					deobj.repaireDragonEgg.SetActive(true);
					deobj.completeDragonEgg.SetActive(false);
					deobj.updateingObj.SetActive(false);
				}
			}
		}
		if (5 <= rank)
		{
			if (null == dragonmotionroot)
			{
				return;
			}
			Animator[] animators = dragonmotionroot.GetComponentsInChildren<Animator>();
			foreach (var animator in animators)
			{
				animator.enabled = false;
			}
			dragonmotionroot.transform.localRotation = Quaternion.Euler(-6f, 9f, 3f);
			dragonmotionroot.transform.localPosition = new Vector3(200f, -48f, -180f);
		}
	}

	/// <summary>
	/// With no current quest group, the dragon gets the same frozen pose as rank 5 and above.
	/// </summary>
	void UpdatedDragonEggView()
	{
		QuestGroupInfo group = DBManager.inst.DB_Quest.CurrentQuestGroup;
		if (null != group)
		{
			UpdatedDragonEggView(group.Rank, DBManager.inst.DB_Quest.IsGroupQuestsComplete());
		}
		else
		{
			if (null == dragonmotionroot)
			{
				return;
			}
			Animator[] animators = dragonmotionroot.GetComponentsInChildren<Animator>();
			foreach (var animator in animators)
			{
				animator.enabled = false;
			}
			dragonmotionroot.transform.localRotation = Quaternion.Euler(-6f, 9f, 3f);
			dragonmotionroot.transform.localPosition = new Vector3(200f, -48f, -180f);
		}
	}

	/// <summary>
	/// The bubble opens when there is no dragon and progress is at least 1. In any other state it
	/// closes, but only while the building isn't under construction. The egg and the dragon timer
	/// bar hide when progress is 0 or less.
	/// </summary>
	public void CollectionDragon()
	{
		if (mBuildingItem == null)
		{
			return;
		}
		float progress = Utils.GetDragonProgress();
		if (PlayerData.inst.dragonData == null && progress >= 1f)
		{
			CityCircleBtnPara para = new CityCircleBtnPara(AtlasType.Gui_2, "btn_finish_dragon",
				"id_train", new EventDelegate(() =>
				{
					PlayerData.inst.dragonController.CollectDragon(mBuildingID, OnCollectDragon);
				}));
			// A button already open is kept, so repeated calls at full progress show one.
			if (!collectionUI)
				collectionUI = CollectionUIManager.Instance.OpenCollectionUI(collectionroot.transform, para, CollectionUI.CollectionType.TrainSoldier);
		}
		else if(!mBuildingItem.mInBuilding && null != collectionUI)
		{
			collectionUI.Close();
			collectionUI = null;
		}
		if (dragonegg)
		{
			if (progress <= 0f)
			{
				dragonegg.SetActive(false);
			}
			else
			{
				dragonegg.SetActive(true);
			}
		}
		if (_dragonTimerBar)
		{
			if (progress <= 0f)
			{
				_dragonTimerBar.gameObject.SetActive(false);
			}
			else
			{
				_dragonTimerBar.gameObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Plays the hatch sequence, then removes the dragon timer bar, which is only needed before
	/// collection.
	/// </summary>
	void OnCollectDragon(object para)
	{
		StartCoroutine(PlayCollectionEffect());
		if (_dragonTimerBar)
		{
			_dragonTimerBar.Dispose();
			GameObject.Destroy(_dragonTimerBar.gameObject);
			_dragonTimerBar = null;
		}
	}

	/// <summary>
	/// If the egg never loaded, this goes straight to the dragon and naming popup. Otherwise the
	/// egg plays state 4, and after one second its effect is disposed and the egg destroyed before
	/// the dragon is created.
	/// </summary>
	IEnumerator PlayCollectionEffect()
	{
		AudioManager.Instance.PlaySound("sfx_harvest_dragon_egg", false);

        if (dragonegg == null)
        {
            InitDragon();
            UIManager.inst.OpenPopup("Dragon/DragonNamePopup", null);
            yield break;
        }

		DragonEgg de = dragonegg.GetComponent<DragonEgg>();
		de.StartCoroutine(de.PlayState(0f, 4));
		yield return new WaitForSeconds(1f);
		de.DisposeEffect();
		dragonegg.transform.parent = null;
		GameObject.Destroy(dragonegg);
		dragonegg = null;
		InitDragon();
		UIManager.inst.OpenPopup("Dragon/DragonNamePopup", null);
	}

    /// <summary>
    /// Plays the Welcome animation, then opens the naming popup two seconds later.
    /// </summary>
    void NiceToMeetYou(Transform motionroot)
    {
        motionroot.GetComponent<Animator>().Play("Welcome");
        Utils.ExecuteInSecs(2f, ShowGetDragonUI);
    }

    void ShowGetDragonUI()
    {
        UIManager.inst.OpenPopup("Dragon/DragonNamePopup", null);
    }


    /// <summary>
    /// Callback of the async egg load. It instantiates the egg, unloads the asset and parents the
    /// egg under eggroot. While the training job is unfinished, it also shows the timer bar and
    /// sets the egg stage from left and total time. The job id is 0 when there is no building item.
    /// </summary>
    public void InitDragonEgg(Object egg, bool ret)
	{
		dragonegg = Object.Instantiate(egg) as GameObject;
		AssetManager.Instance.UnLoadAsset(dragoneggpath);
		dragonegg.transform.parent = eggroot.transform;
		dragonegg.transform.localScale = Vector3.one;
		dragonegg.transform.localPosition = Vector3.zero;
		DragonEgg eggstate = dragonegg.GetComponent<DragonEgg>();
		JobHandle job = JobManager.Instance.GetJob(mBuildingItem != null ? mBuildingItem.mTrainingJobID : 0);
		if (job != null && !job.IsFinished())
		{
			CreateEggTimerBar();
			if (mBuildingItem != null)
			{
				int leftTime = (int)job.LeftTime();
				int totalTime = (int)job.Duration();
				eggstate.UpdateStates(leftTime, totalTime);
			}
			else
			{
				eggstate.StartCoroutine(eggstate.PlayState(0f, eggstate.stepnum));
			}
		}
		CollectionDragon();
		UpdatedDragonEggView();
	}

	/// <summary>
	/// Instantiates the dragon model under dragonroot, resets its transform and initialises it. It
	/// then applies the quest view, which freezes the pose at rank 5 and above.
	/// </summary>
	public void InitDragon()
	{
		GameObject dragonmotion = AssetManager.Instance.HandyLoad(dragonmotionpath) as GameObject;

		dragonmotionroot = Object.Instantiate<GameObject>(dragonmotion).GetComponent<DragonCityAnimationController>();
		dragonmotionroot.transform.parent = dragonroot.transform;
		dragonmotionroot.transform.localPosition = Vector3.zero;
		dragonmotionroot.transform.localScale = Vector3.one;
		dragonmotionroot.transform.localRotation = Quaternion.identity;
		dragonmotionroot.Init(dragonmotionroot.transform);

		UpdatedDragonEggView();
	}
}
