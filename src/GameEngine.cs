/*
 * A single scene-level engine that Awake publishes as Instance. Setting CurrentGameMode drives the
 * city's lifecycle and the readiness flag. City mode runs a coroutine that preloads the city once
 * or shows it again, initialises it and marks the engine ready. Loading mode disposes a loaded
 * city. Any other mode hides the city when leaving city mode and is ready at once. A restart
 * request is only marked, then carried out on the next Update.
 */
using System;
using System.Collections;
using UI;
using UnityEngine;

public class GameEngine : MonoBehaviour
{
    public enum GameMode
    {
        LoadingMode,
        CityMode,
        PVPMode,
        PitMode
    }

    public enum LoadMode
    {
        Deep
    }

    public static GameEngine Instance { get; private set; }

    public static bool IsShuttingDown { get; private set; }

    public float iTweenValue;
    public int TileLayer;
    public int TutorialLayer = LayerMask.NameToLayer("Tutorial");
    public int PVPUILayer;

    public March.MarchSystem marchSystem = new March.MarchSystem();

    public event Action OnGameModeReady;

    GameMode _currentGameMode;
    bool _ready;
    bool _restartMarked;
    bool _cityLoaded;

    public static bool IsAvailable
    {
        get
        {
            return Instance != null;
        }
    }

    public static bool IsReady()
    {
        return IsAvailable && Instance._ready;
    }

    public GameMode CurrentGameMode
    {
        get
        {
            return _currentGameMode;
        }
        set
        {
            GameMode previous = _currentGameMode;
            _currentGameMode = value;
            // Every mode change clears readiness first, so IsReady stays false until the new mode
            // reports ready.
            _ready = false;
            if (value == GameMode.CityMode)
            {
                StartCoroutine(EnterCity());
                return;
            }
            if (value == GameMode.LoadingMode)
            {
                // The flag is cleared along with disposal, so the next city entry preloads again.
                // Loading mode never calls GameModeReady, so the engine stays not ready.
                if (_cityLoaded)
                {
                    _cityLoaded = false;
                    CitadelSystem.inst.Dispose();
                }
                return;
            }
            // Leaving city mode for another mode keeps the city loaded but hidden, so coming back
            // uses Show instead of PreloadCity.
            if (previous == GameMode.CityMode)
            {
                CitadelSystem.inst.Hide();
            }
            GameModeReady();
        }
    }

    public PlayerData PlayerData
    {
        get
        {
            return PlayerData.inst;
        }
    }

    /// <summary>
    /// The city loads the first time (PreloadCity, then Init) and is shown again after that. The
    /// splash screen goes last, which starts the city's after-login popups.
    /// </summary>
    IEnumerator EnterCity()
    {
        CitadelSystem city = CitadelSystem.inst;
        bool loaded = false;
        if (_cityLoaded)
        {
            yield return StartCoroutine(city.Show(() => loaded = true));
        }
        else
        {
            yield return StartCoroutine(city.PreloadCity(() => loaded = true));
        }
        // Both paths report completion through the callback. This loop keeps waiting in case the
        // coroutine ends before the callback has fired.
        while (!loaded)
        {
            yield return null;
        }
        _cityLoaded = true;
        // Init runs on every entry to the city, not only the first.
        city.Init();
        // Avoids raising OnGameModeReady twice if GameModeReady was already called during the
        // load.
        if (!_ready)
        {
            GameModeReady();
        }
        if (UIManager.inst.splashScreen.gameObject.activeSelf)
        {
            UIManager.inst.splashScreen.Hide();
        }
    }

    void Awake()
    {
        Instance = this;
    }

    void Update()
    {
        if (_restartMarked)
        {
            // The flag is cleared before acting, so one mark gives one restart. The switch to
            // loading mode disposes the city before the preloader restarts.
            _restartMarked = false;
            CurrentGameMode = GameMode.LoadingMode;
            Preloader.inst.Restart();
        }
    }

    void OnApplicationQuit()
    {
        IsShuttingDown = true;
    }

    void OnDestroy()
    {
        // Disposes the city if the engine is destroyed while the city is loaded.
        if (_cityLoaded)
        {
            _cityLoaded = false;
            CitadelSystem.inst.Dispose();
        }
    }

    public void GameModeReady()
    {
        _ready = true;
        if (OnGameModeReady != null)
        {
            OnGameModeReady();
        }
    }

    public void MarkRestartGame(LoadMode mode)
    {
        _restartMarked = true;
    }
}
