/*
 * Starts loading the scene named in sceneName asynchronously as soon as the object starts.
 */
using UnityEngine;

public class SceneAutoLoader : MonoBehaviour
{
    public string sceneName = string.Empty;

	void Start ()
	{
        Application.LoadLevelAsync(sceneName);
    }
}
