using UnityEngine;

/// <summary>
/// Keeps this object alive across scene loads so it is not destroyed when a new scene loads.
/// </summary>
public class DontDestroy : MonoBehaviour {

    // Use this for initialization
    void Start () {
        DontDestroyOnLoad(gameObject);
    }

    // Update is called once per frame
    void Update () {
    }
}
