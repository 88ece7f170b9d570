/*
 * Plays the game's opening cinematic and ends it. Startup requests a bundle and loads the prelude
 * dialog JSON, then either plays the cinematic or ends at once, depending on Resolution.
 * PlayOpeningCinematic loads the baseboard prefab asynchronously. Inside that callback it starts
 * separate loads for the terrain, city and skip-button prefabs; terrain and city are parented
 * under the board. Terminate is the common exit: it stores the played flag under ockey, destroys
 * the board and skip button, fires onOpeningCinematicTerminate, and restores the splash screen and
 * music volume. Other cinematic components reach the board through the Instance singleton.
 */
using System;
using UnityEngine;
using UI;
using Pathfinding.Serialization.JsonFx;

public class OpeningCinematicManager : MonoBehaviour
{
    private static OpeningCinematicManager _instance;
    /// <summary>
    /// Found by a scene search on first use and then cached. Throws ArgumentException if no
    /// instance is in the scene.
    /// </summary>
    public static OpeningCinematicManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(OpeningCinematicManager)) as OpeningCinematicManager;
                if (null == _instance)
                    throw new ArgumentException("OpeningCinematicManager hasn't been created yet.");
            }
            return _instance;
        }
    }
    /// <summary>
    /// PreludeConfiguration
    /// </summary>
    public const string ASSET_PATH = "TextAsset/Prelude/prelude";
    private PreludeConfiguration _preludeConfiguration;
    /// <summary>
    /// Deserializes the prelude JSON and unloads the asset at once, because only the parsed
    /// configuration is kept. If the asset fails to load, asset is null and reading its text
    /// throws.
    /// </summary>
    void LoadDiloags()
    {
        var asset = AssetManager.Instance.Load(ASSET_PATH) as TextAsset;
        _preludeConfiguration = JsonReader.Deserialize<PreludeConfiguration>(asset.text);
        AssetManager.Instance.UnLoadAsset(ASSET_PATH);
    }
    /// <summary>
    /// Only the upper bound is checked: with 3 stages, index 3 returns null, as does a missing
    /// configuration or stage list.
    /// </summary>
    public string GetBGSFX(int index)
    {
        if (_preludeConfiguration != null && _preludeConfiguration.stages != null && _preludeConfiguration.stages.Count > index)
            return _preludeConfiguration.stages[index].audio;
        else return null;
    }
    /// <summary>
    /// Uses the same guard as GetBGSFX and returns the stage's own list object, so changes made by
    /// a caller show up in the configuration.
    /// </summary>
    public System.Collections.Generic.List<PreludeConfiguration.PreludeDialogItemData> GetDialogs(int index)
    {
        if (_preludeConfiguration != null && _preludeConfiguration.stages != null && _preludeConfiguration.stages.Count > index)
            return _preludeConfiguration.stages[index].dialogs;
        else return null;
    }
    /// <summary>
    /// Returns null until Startup has loaded the configuration.
    /// </summary>
    public System.Collections.Generic.List<PreludeConfiguration.PreludeDialogItemData> GetReadyDialogs() {
        if (_preludeConfiguration != null)
            return _preludeConfiguration.GetReadyDialogs();
        else return null;
    }

    private bool isRunning;
    /// <summary>
    /// Startup plays the cinematic for Basic and NoRally, and goes straight to Terminate for
    /// NoCinematic.
    /// </summary>
    public enum ResolutionType
    {
        NoCinematic = 0,
        Basic = 1,
        NoRally = 2,
    }
    /// <summary>
    /// Terminate and OpeningSkip write this PlayerPrefs key. Outside the editor, its presence alone
    /// makes PlayOpeningCinematic skip the intro.
    /// </summary>
    public const string ockey = "openingcinematic";
    private const string boardpath = "Prefab/OpeningCinematic/OpeningCinematicBaseboard";
    private const string terrainpath = "Prefab/OpeningCinematic/OpeningTerrain";
    private const string vfxpath = "Prefab/OpeningCinematic/OpeningVFXRoot";
    private const string citypath = "Prefab/OpeningCinematic/OpeningCity";
    private const string skippath = "Prefab/OpeningCinematic/OpeningSkip";
    private ResolutionType resolution = ResolutionType.Basic;
    /// <summary>
    /// Assigned when the baseboard prefab is instantiated; the dialog components call board actions
    /// through Instance.board.
    /// </summary>
    public OpeningCinematicController board;
    private GameObject skipBtn;
    
    /// <summary>
    /// Reflects only the cached field, so it stays false until Instance has been read once.
    /// </summary>
    public static bool IsAvailable
    {
        get { return _instance; }
    }
    public bool IsRunning
    {
        get { return isRunning; }
    }
    public ResolutionType Resolution
    {
        get { return resolution; }
        set { resolution = value; }
    }

    public Action onOpeningCinematicTerminate;
    
    /// <summary>
    /// isRunning is set first so the asset callbacks started by PlayOpeningCinematic treat the
    /// cinematic as live.
    /// </summary>
    public void Startup()
    {
        isRunning = true;
        BundleManager.Instance.LoadBasicBundle("static+troops");
        LoadDiloags();
        if (Resolution == ResolutionType.Basic || Resolution == ResolutionType.NoRally)
        {
            PlayOpeningCinematic();
        } else {
            Terminate();
        }
    }
    /// <summary>
    /// Clearing isRunning first makes pending terrain and city callbacks return without touching
    /// the board destroyed below.
    /// </summary>
    public void Terminate()
    {
        isRunning = false;
        PlayerPrefsEx.SetInt(ockey, 1);
        if (null != board)
        {
            board.Dispose();
            GameObject.Destroy(board.gameObject);
        }
        if (null != skipBtn) {
            // Detached before Destroy, which only takes effect at the end of the frame, so the
            // button leaves the UI camera's hierarchy immediately.
            skipBtn.transform.parent = null;
            UnityEngine.GameObject.Destroy(skipBtn);
        }
        if (onOpeningCinematicTerminate != null)
        {
            onOpeningCinematicTerminate.Invoke();
        }
        // Brings back the splash screen that the city callback hid.
        UIManager.inst.splashScreen.gameObject.SetActive(true);
        // Pairs with the DecreaseBGMVolume call made when the intro starts.
        AudioManager.Instance.IncreaseBGMVolume();
    }
    public void PlayOpeningCinematic() {
        bool needPlay = true;
        // In the editor the intro plays whether or not the played flag is stored.
        if (!Application.isEditor)
        {
            needPlay = !PlayerPrefsEx.HasKey(ockey);
        }
        if (needPlay) {
            AudioManager.Instance.PlayBGM("bgm_loading2");
            AudioManager.Instance.DecreaseBGMVolume();
            // The follow-up loads are only started once the board exists, because terrain and city
            // are parented under broadGo. Their callbacks may complete in any order.
            AssetManager.Instance.LoadAsync(boardpath, (obj, ret) =>
            {
                GameObject broadGo = UnityEngine.Object.Instantiate(obj) as UnityEngine.GameObject;
                AssetManager.Instance.UnLoadAsset(boardpath);
                board = broadGo.GetComponent<OpeningCinematicController>();

                // The terrain is not loaded at all when the environment setting is off.
                if (!SettingManager.Instance.IsEnvironmentOff)
                {
                    AssetManager.Instance.LoadAsync(terrainpath, (objterrain, retterrain) =>
                    {
                        if (!isRunning)
                            return;
                        GameObject gotr = Utils.DuplicateGOB(objterrain as UnityEngine.GameObject, broadGo.transform);
                        // Forces local scale to one so the piece follows the board's scale.
                        gotr.transform.localScale = UnityEngine.Vector3.one;
                        AssetManager.Instance.UnLoadAsset(terrainpath);
                    });
                }
                AssetManager.Instance.LoadAsync(citypath, (objcity, retcity) =>
                {
                    // A skip while the city loads has already ended the intro and destroyed the board.
                    if (!isRunning)
                        return;
                    GameObject gocy = Utils.DuplicateGOB(objcity as UnityEngine.GameObject, broadGo.transform);
                    gocy.name = "OpeningCity";
                    gocy.transform.localScale = UnityEngine.Vector3.one;
                    // Only the city callback hides the splash and starts the board's UI and data,
                    // so the scene appears once the city arrives, whether or not the terrain has
                    // arrived yet.
                    UIManager.inst.splashScreen.gameObject.SetActive(false);
                    board.ShowPreludeUI();
                    board.InitData();
                    AssetManager.Instance.UnLoadAsset(citypath);
                });
                AssetManager.Instance.LoadAsync(skippath, (objskip, retskip) =>
                {
                    // Parented under the UI overlay camera rather than the board, which is why
                    // Terminate destroys it separately.
                    skipBtn = Utils.DuplicateGOB(objskip as UnityEngine.GameObject, UIManager.inst.ui2DOverlayCamera.transform);
                    AssetManager.Instance.UnLoadAsset(skippath);
                });
            });
        }
        else {
            Terminate();
        }
    }
}
