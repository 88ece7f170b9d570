using System.Collections.Generic;
using UnityEngine;

public class VfxManager
{
    private static VfxManager _instance;

    public static VfxManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new VfxManager();
            }
            return _instance;
        }
    }

    private Dictionary<long, GameObject> _effects = new Dictionary<long, GameObject>();
    private long _seed;

    /// <summary>
    /// Gives 0 when the effect prefab is missing.
    /// </summary>
    public long CreateAndPlay(string path, Transform parent)
    {
        GameObject prefab = AssetManager.Instance.HandyLoad(path, typeof(GameObject)) as GameObject;
        if (prefab == null)
        {
            return 0;
        }
        GameObject effect = NGUITools.AddChild(parent.gameObject, prefab);
        _effects[++_seed] = effect;
        return _seed;
    }

    public IVfx Get(long id)
    {
        GameObject effect;
        return _effects.TryGetValue(id, out effect) ? effect.GetComponent<Vfx>() : null;
    }

    public void Delete(long id)
    {
        GameObject effect;
        if (_effects.TryGetValue(id, out effect))
        {
            _effects.Remove(id);
            Object.Destroy(effect);
        }
    }
}
