/*
 * Drives the first-city intro outside the normal tutorial queue. After Initialize, every quest
 * data change re-checks whether the current quest group is the first one. If so, it shows a fire
 * effect and hides the city animation object; otherwise it undoes both. CheckFirstCameraMove plays
 * an NPC illustration and then a camera fly-over once per user, tracked by a PlayerPrefsEx flag.
 * It marks TutorialManager as running until the move ends; otherwise it hands off to
 * CitadelSystem.CheckTutorial.
 */
using UnityEngine;
using System;
using DB;

public class TutorialManagerEx
{
    #region vars
    private const string FLAG_SHOW_FIRST_TUTORIAL = "flag_show_first_tutorial";
    /// <summary>
    /// A plain, lazily created singleton rather than a scene component.
    /// </summary>
    private static TutorialManagerEx _instance;
    private GameObject _vfxObj;
    private const string _vfxPath = "Prefab/VFX/";
    /// <summary>
    /// Fixed start and end points of the fly-over in the city camera's local space.
    /// </summary>
    private Vector3 _cityCameraStartPosition = new Vector3(2947072, 538221.1f, -9999999);
    private Vector3 _cityCameraEndPosition = new Vector3(568838.8f, 1919268, -9999999);
    private string _vfxName = string.Empty;
    #endregion

    public static TutorialManagerEx Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new TutorialManagerEx();
            }

            return _instance;
        }
    }

    public void Initialize()
    {
        DBManager.inst.DB_Quest.onDataChanged += OnQuestDataChanged;
    }

    public void Dispose()
    {
        DBManager.inst.DB_Quest.onDataChanged -= OnQuestDataChanged;
        DeleteVFX();
    }

    private void OnQuestDataChanged(long internalId)
    {
        CheckFirstTutorial();
    }

    public void CheckFirstTutorial()
    {
        if (IsFirstTutorialAvailable)
        {
            ShowFirstTutorialEffect();
        }
        else
        {
            HideFirstTutorialEffect();
        }
    }

    public void CheckFirstCameraMove()
    {
        string key = "end_background_image";
        string bg = string.Empty;
        string bgPath = "Texture/STATIC_TEXTURE/";
        string description = string.Empty;
        GameConfigInfo data = ConfigManager.inst.DB_GameConfig.GetData(key);
        if (data != null)
        {
            bg = data.ValueString;
        }
        // With no config entry, bg is empty and bgPath is just the folder prefix.
        bgPath += bg;
        key = "end_description";
        data = ConfigManager.inst.DB_GameConfig.GetData(key);
        if (data != null)
        {
            description = Utils.XLAT(data.ValueString);
        }

        if (IsFirstCameraMoveAvailable)
        {
            string name = string.Empty;
            GameConfigInfo data2 = ConfigManager.inst.DB_GameConfig.GetData("action_param");
            if (data2 != null)
            {
                name = data2.ValueString;
            }
            // Goes through the setter, which raises onTutotialStart if the manager was idle; reset
            // to false in OnCameraMoveComplete.
            TutorialManager.Instance.IsRunning = true;
            // A missing action_param leaves name empty, so the array holds one empty string.
            string[] npcs = name.Split(',');
            Action callback = () =>
            {
                ShowFirstCameraMoveEffect();
            };
            PlayerData.inst.QuestManager.ShowNpcIllustrition(npcs, bg, bgPath, description, callback);
        }
        else
        {
            CitadelSystem.inst.CheckTutorial();
        }
    }

    public void ShowFirstTutorialEffect()
    {
        // The effect appears only in city mode; otherwise nothing changes and the city animation
        // object keeps its state.
        if (!GameEngine.IsAvailable)
            return;

        if (GameEngine.Instance.CurrentGameMode != GameEngine.GameMode.CityMode)
            return;
        
        SetVFX("fx_new_city_fire");
        NGUITools.SetActive(CitadelSystem.inst.CityAnimGo, false);
    }

    public void HideFirstTutorialEffect()
    {
        DeleteVFX();
        NGUITools.SetActive(CitadelSystem.inst.CityAnimGo, true);
    }

    public void ShowFirstCameraMoveEffect()
    {
        CityCamera camera = UI.UIManager.inst.cityCamera;
        camera.transform.localPosition = _cityCameraStartPosition;

        // A three-second tween whose finish handler clears its own delegates, so a reused tween
        // does not call OnCameraMoveComplete again.
        TweenPosition move = TweenPosition.Begin(camera.gameObject, 3f, _cityCameraEndPosition, false);
        move.onFinished.Clear();
        move.onFinished.Add(new EventDelegate(() =>
        {
            move.onFinished.Clear();
            OnCameraMoveComplete();
        }));
        // The flag is set when the tween starts, not when it ends, so IsFirstCameraMoveAvailable
        // turns false at once.
        PlayerPrefsEx.SetIntByUid(FLAG_SHOW_FIRST_TUTORIAL, 1);
    }

    private void OnCameraMoveComplete()
    {
        TutorialManager.Instance.IsRunning = false;
        CitadelSystem.inst.CheckTutorial();
    }

    #region properties
    public bool IsFirstTutorialAvailable
    {
        get
        {
            QuestGroupInfo questGroup = DBManager.inst.DB_Quest.CurrentQuestGroup;
            if (questGroup != null)
            {
                // True only for the quest group with rank 1 and ID "296".
                return questGroup.Rank == 1 && questGroup.ID == "296";
            }
            return false;
        }
    }

    public bool IsFirstCameraMoveAvailable
    {
        get
        {
            int intByUid = PlayerPrefsEx.GetIntByUid(FLAG_SHOW_FIRST_TUTORIAL, 0);
            return intByUid == 0 && IsFirstTutorialAvailable;
        }
    }
    #endregion

    #region vfx
    private void SetVFX(string vfxUsedName)
    {
        // A repeated name does nothing. A failed load still records the name, so later calls with
        // that name never retry the load.
        if (_vfxName != vfxUsedName)
        {
            DeleteVFX();
            _vfxName = vfxUsedName;
            _vfxObj = AssetManager.Instance.HandyLoad(_vfxPath + _vfxName, typeof(GameObject)) as GameObject;
            if (_vfxObj != null)
            {
                // The loaded asset is the prefab; the instance replaces it in _vfxObj.
                _vfxObj = GameObject.Instantiate(_vfxObj);
                _vfxObj.transform.localPosition = Vector3.zero;
                _vfxObj.transform.localScale = Vector3.one;
            }
        }
    }

    private void DeleteVFX()
    {
        _vfxName = string.Empty;

        if (_vfxObj != null)
        {
            GameObject.Destroy(_vfxObj);
            _vfxObj = null;
        }
    }
    #endregion
}
