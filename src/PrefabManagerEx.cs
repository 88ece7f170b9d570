/*
 * A lazily created singleton component that lives across scene loads. SpawnAsync runs a coroutine
 * on it, so the instance must stay alive until the callback has been called.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Makes copies of prefabs under a parent; an async spawn answers on the next frame.
/// </summary>
public class PrefabManagerEx : MonoBehaviour
{
    private static PrefabManagerEx _instance;

    /// <summary>
    /// On first access, creates a GameObject kept across scene loads and attaches the component to
    /// it.
    /// </summary>
    public static PrefabManagerEx Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("PrefabManagerEx");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<PrefabManagerEx>();
            }
            return _instance;
        }
    }

    public GameObject Spawn(GameObject prefab, Transform parent)
    {
        // Passing false keeps the prefab's local position, rotation and scale relative to the
        // parent.
        return Instantiate(prefab, parent, false);
    }

    public void SpawnAsync(GameObject prefab, Transform parent, Action<GameObject, object> callback, object userData)
    {
        StartCoroutine(SpawnAsyncCoroutine(prefab, parent, callback, userData));
    }

    private IEnumerator SpawnAsyncCoroutine(GameObject prefab, Transform parent, Action<GameObject, object> callback, object userData)
    {
        // Waits one frame before instantiating.
        yield return null;
        GameObject go = Spawn(prefab, parent);
        // The callback may be null. userData is handed back as given so the caller can match the
        // result to its request.
        if (callback != null)
        {
            callback(go, userData);
        }
    }
}
