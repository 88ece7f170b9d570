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

    public static GameEngine Instance { get; private set; }

    public GameMode CurrentGameMode { get; set; }

    void Awake()
    {
        Instance = this;
    }
}
