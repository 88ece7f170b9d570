/*
 * Runs the opening cinematic. ShowPreludeUI resets state and loads the prelude screen and a dialog
 * popup. Closing the prelude calls StartPlay, which calls Next to start the first animator state.
 * TriggerTalk pauses the animator and shows the dialogs for the current scene, and closing the
 * dialog calls Next again. When a scene has no dialogs, Retreat shows the result prefab for
 * showresulttime seconds and then ends the cinematic through OpeningCinematicManager. Dispose
 * clears _isRunning, so dialog callbacks that arrive later cannot restart playback.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using UI;

public class OpeningCinematicController : MonoBehaviour {
	public UnityEngine.Camera cinematicCamera;
	public Animator ctrlAnimator;

	/// <summary>
	/// Found among the children on first access when not assigned.
	/// </summary>
	public OpeningDragonController _dragon;
	public OpeningDragonController Dragon
	{
		get{ 
			if(_dragon == null)
			{
				_dragon  = GetComponentInChildren<OpeningDragonController>();
			}
			return _dragon;
		}
	}
	bool _isDestroy = false;
	public float battletime = 10;
	public float showresulttime = 4;
	/// <summary>
	/// Holds the most recently created UI object. ShowPreludeUI and StartForeword both assign it,
	/// so whichever load finishes last is kept.
	/// </summary>
	GameObject go_introduce = null;

	const string resultpath = "Prefab/OpeningCinematic/OpeningResult";

	#region mytroops enemytroops
	Dictionary<string, OpeningTroopGroupController> _myGroups;
	Dictionary<string, OpeningTroopGroupController> _otherGroups;

	Transform _city;
	GameObject talk3 = null;
	
	bool _isRunning = true;
	// Use this for initialization
	void Start () {
	}

	void OnDestroy()
	{
		_isDestroy = true;
	}

	public void InitData()
	{
		StartMyNormalAttackEffect();
		StartEnemyNormalAttackEffect();
		SetupSoilders();
	}

	void SetupSoilders()
	{
	}
	public void PlayAction(int action)
	{

		if(!cinematicCamera.gameObject.activeSelf)
		{
			cinematicCamera.gameObject.SetActive(true);
		}

		// The state name is "Action" plus the number, for example 3 becomes "Action3".
		ctrlAnimator.Play("Action" + action);
	}

	void StopIntroduce()
	{
		GameObject.Destroy(go_introduce);
	}

	public void Retreat()
	{
		AssetManager.Instance.LoadAsync(resultpath, (obj, ret) =>	{
			GameObject re = obj as GameObject;
			GameObject go_result = Utils.DuplicateGOB(re, UIManager.inst.ui2DCamera.transform, true);
			AssetManager.Instance.UnLoadAsset(resultpath);
			// The prefab is unloaded right after copying, and only the copy stays alive until
			// Finish destroys it.
			StartCoroutine(Finish(go_result));
		});
	}

	IEnumerator ShowResult()
	{
		yield return new WaitForSeconds(battletime);

	}

	IEnumerator Finish(GameObject go)
	{
		yield return new WaitForSeconds(showresulttime);
		go.transform.parent = null;
		GameObject.Destroy(go);
		OpeningCinematicManager.Instance.Terminate();
	}

	public void Dispose()
	{
		_isRunning = false;
		// Each troop controller releases its troops and is then disabled.
		var troops = GetComponentsInChildren<OpeningTroopController>();
		for(int i = 0; i < troops.Length; ++i)
		{
			troops[i].ReleaseTroops();
			troops[i].enabled = false;

		}

		if(dlg != null)
		{
			dlg.gameObject.SetActive(false);
			GameObject.Destroy(dlg.gameObject);
			dlg = null;
		}

		if(dialog != null)
		{
			dialog.gameObject.SetActive(false);
			GameObject.Destroy(dialog.gameObject);
			dialog = null;
		}

		StopAllCoroutines();
	}

	Transform CityScene
	{
		get
		{
			if(_city == null)
			{
				_city = Utils.FindChild(gameObject, "OpeningCity").transform;
			}
			return _city;
		}
	}

	void StartEnemyNormalAttackEffect()
	{
		PlayBoom("other_normal_attack", "Prefab/VFX/SkillEffect/fx_catapult_hit_4");
	}

	void StartMyNormalAttackEffect()
	{
		PlayBoom("my_normal_attack", "Prefab/VFX/SkillEffect/fx_catapult_hit_4");
	}

	void StartAttack()
	{
		PlayBoom("first");
	}

	void StopAttackEffect()
	{
	}

	void StopBoom(string name)
	{
	}

	void PlayBoom(string name, string path = "")
	{

	}

	void StartFirstBigBoom()
	{
	}

	void EnemyToDead(int groupId = 1)
	{
	}

	void MySoildersToDead(int groupId = -1)
	{
	}
	
	void StopFirstBooms()
	{
		StopBoom("x1");
	}

	void BegigTalkOne()
	{
	}

	void StartTankAttack()
	{
	}

	void StopTankAttacEffect()
	{
	}

	void BeginTalkThree()
	{
	}

	public void FocuseTank()
	{
	}

	public void StartDragonFire()
	{
	}

	void PlayDragonBullet()
	{
	}

	public float dragonFireDelay = 3.5f;
	
	public void ContinuePlay()
	{
		ctrlAnimator.enabled = true;
	}

	void StartDragonAttack()
	{
		Shake();
	}

	public float shakeTime = 1f;
	public float shakeX = 0.3f;
	public float shakeY = 0.5f;
	void Shake()
	{
	}

	void StopDragonAttackEffect()
	{
		
	}
	
	public void ReinforceTarget()
	{
	}

	public void RequestReinforce()
	{
	}
	
	void BegionTalkFour()
	{
	}

	public void DragonMove()
	{
	}

	public void BeginAttackAction()
	{
	}
	#endregion

	#region New Implementations
	public void ShowPreludeUI()
	{
		// Reset runs before the loads, so sceneIndex starts at 0 and the animator stays paused
		// until the prelude closes.
		Reset();
		string path = "Prefab/UI/Dialogs/Prelude/OpeningUI";
		AssetManager.Instance.LoadAsync(path, (obj, ret) => {
			if (ret)
			{

				AudioManager.Instance.PlaySound("sfx_opening_1_troops", false);
				go_introduce = Utils.DuplicateGOB(obj as GameObject, UIManager.inst.ui2DCamera.transform, true);
				AssetManager.Instance.UnLoadAsset(path);
				dlg = go_introduce.GetComponent<PreludeDlg>();

				go_introduce.transform.parent = UIManager.inst.ui2DCamera.transform;
				go_introduce.transform.localScale = Vector3.one;
                // Closing the prelude starts the scene sequence.
                dlg.OnCloseHandler = StartPlay;
			}
		});
		// Both loads are asynchronous, so the order in which they finish is not fixed.
		StartForeword();
	}

	private PreludeDlg dlg = null;
	
	PreludeDialogPopup dialog = null;

	void StartForeword()
	{
		string path = "Prefab/UI/Popups/Prelude/PreludeDialogPopup";
		AssetManager.Instance.LoadAsync(path, (obj, ret) => {
			if (ret)
			{
				go_introduce = Utils.DuplicateGOB(obj as GameObject, UIManager.inst.ui2DOverlayCamera.transform, true);
				AssetManager.Instance.UnLoadAsset(path);
				dialog = go_introduce.GetComponent<PreludeDialogPopup>();
				go_introduce.transform.localScale = Vector3.one;
				// The popup first shows the dialogs returned by GetReadyDialogs.
				dialog.UpdateUI(OpeningCinematicManager.Instance.GetReadyDialogs());
			}
		});
	}

	void Stop()
	{
		if (!cinematicCamera.gameObject.activeSelf)
		{
			cinematicCamera.gameObject.SetActive(true);
		}

		if (ctrlAnimator != null)
		{
			ctrlAnimator.enabled = false;
		}
	}

	void Reset()
	{
		if (!cinematicCamera.gameObject.activeSelf)
		{
			cinematicCamera.gameObject.SetActive(true);
		}

		if (ctrlAnimator != null)
		{
			ctrlAnimator.enabled = false;
		}
		sceneIndex = 0;

    }

 
    /// <summary>
    /// Counts the scenes that have started. Next reads the sound for the current value and then
    /// increments it, so the first call uses sound 0 and state "Action1".
    /// </summary>
    int sceneIndex = 0;
	void StartPlay()
	{
		if(!_isRunning)
		{
		   return;
		}
		if(dlg != null)
		{
			dlg.gameObject.SetActive(false);
            GameObject.Destroy(dlg);
			dlg = null;
		}

		Next();
	}

	public void TriggerTalk()
	{
		if (ctrlAnimator != null)
		{
			ctrlAnimator.enabled = false;
		}
        // sceneIndex - 1 is the scene now playing. After the first Next it is 1, so the dialogs
        // for scene 0 are fetched.
        var talk = OpeningCinematicManager.Instance.GetDialogs(sceneIndex - 1);
        if (talk != null)
		{
            if (dialog != null)
            {
                // Closing the dialog moves on to the next scene. If the popup has not loaded,
                // nothing is shown and the animator stays paused.
                dialog.OnCloseHandler = Next;
                dialog.UpdateUI(talk);
            }
        }
		else
		{
			// A scene without dialogs ends the cinematic with the result screen.
			Retreat();
		}
     
    }

	void Next()
	{
		if(!_isRunning)
		{
			return;
		}

        string bgs = OpeningCinematicManager.Instance.GetBGSFX(sceneIndex);
        sceneIndex++;
        if (!string.IsNullOrEmpty(bgs))
        {
            AudioManager.Instance.PlaySound(bgs, false);
        }

        if (ctrlAnimator != null)
		{
			// Re-enabled here because TriggerTalk, Stop and Reset turn the animator off.
			ctrlAnimator.enabled = true;
		}

		ctrlAnimator.Play("Action" + sceneIndex);
	}
	#endregion
}
