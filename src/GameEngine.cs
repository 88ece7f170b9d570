using System;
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

    public March.MarchSystem marchSystem = new March.MarchSystem();

    public event Action OnGameModeReady;

    GameMode _currentGameMode;
    bool _ready;
    bool _restartMarked;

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
            _currentGameMode = value;
            _ready = false;
            if (value == GameMode.CityMode)
            {
                GameModeReady();
                UIManager.inst.splashScreen.Hide();
            }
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
            _restartMarked = false;
            _ready = false;
            _currentGameMode = GameMode.LoadingMode;
            Preloader.inst.Restart();
        }
    }

    void OnApplicationQuit()
    {
        IsShuttingDown = true;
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
