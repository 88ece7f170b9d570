/*
 * Singleton component that creates its own persistent GameObject on first use. It loads assets
 * from Resources either synchronously or through a coroutine, which calls back with the asset and
 * whether one was found.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Loads assets by path from the game's resources; an async load answers on a later frame.
/// </summary>
public class AssetManager : MonoBehaviour
{
    /// <summary>
    /// True outside the editor; the loaders in this class do not read it.
    /// </summary>
    public static bool IsLoadAssetFromBundle = !Application.isEditor;

    private static AssetManager _instance;

    public static AssetManager Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("AssetManager");
                // Keeps the manager, and any load coroutines running on it, alive across scene
                // loads.
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<AssetManager>();
            }
            return _instance;
        }
    }

    public UnityEngine.Object Load(string path)
    {
        return Resources.Load(path);
    }

    public UnityEngine.Object HandyLoad(string path, Type type = null)
    {
        // With no type, whatever object sits at the path is returned; a type limits the lookup to
        // that type.
        return type == null ? Resources.Load(path) : Resources.Load(path, type);
    }

    public void LoadAsync(string path, Action<UnityEngine.Object, bool> callback)
    {
        StartCoroutine(LoadAsyncCoroutine(path, callback));
    }

    public void UnLoadAsset(string path, object asset = null, Action<UnityEngine.Object, bool> callback = null)
    {
    }

    private IEnumerator LoadAsyncCoroutine(string path, Action<UnityEngine.Object, bool> callback)
    {
        ResourceRequest request = Resources.LoadAsync(path);
        yield return request;
        if (callback != null)
        {
            // The flag is false when nothing was found, and the callback still runs, so waiting
            // callers always get an answer.
            callback(request.asset, request.asset != null);
        }
    }
}
