using UnityEngine;

public class WorldSystem : MonoBehaviour
{
    public enum State
    {
        Relocation
    }

    public static WorldSystem Instance;

    public State CurrentState;

    public static WorldSystem Create()
    {
        if (Instance == null)
        {
            Instance = new GameObject("WorldSystem").AddComponent<WorldSystem>();
        }
        return Instance;
    }

    public void EnterWorldSystem(State state)
    {
        CurrentState = state;
    }

    public void ExitWorldSystem()
    {
        Destroy(gameObject);
    }
}
