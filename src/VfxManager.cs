/*
 * Instantiates effect prefabs, gives each a fresh id from a counter and keeps it in a table by
 * that id, so callers can play, find and delete effects by id; deleting drops the entry and
 * destroys the object if it still exists.
 */
using System.Collections.Generic;
using UnityEngine;

public class VfxManager
{
    private static VfxManager _instance;

    private Dictionary<long, IVfx> _vfxs = new Dictionary<long, IVfx>();
    private long _guid;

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

    public IVfx Create(string path)
    {
        GameObject prefab = AssetManager.Instance.HandyLoad(path) as GameObject;
        if (prefab == null)
        {
            return null;
        }
        VfxBase vfx = Object.Instantiate(prefab).GetComponent<VfxBase>();
        // Ids start at 1, so 0 from CreateAndPlay means the prefab did not load.
        vfx.Guid = ++_guid;
        _vfxs[vfx.Guid] = vfx;
        return vfx;
    }

    public long CreateAndPlay(string path, Transform parent)
    {
        IVfx vfx = Create(path);
        if (vfx == null)
        {
            return 0;
        }
        vfx.Play(parent);
        return vfx.Guid;
    }

    public IVfx Get(long guid)
    {
        IVfx vfx;
        _vfxs.TryGetValue(guid, out vfx);
        return vfx;
    }

    public void Delete(long guid)
    {
        IVfx vfx = Get(guid);
        if (vfx != null)
        {
            _vfxs.Remove(guid);
            // Unity may already have destroyed the object while its entry remained.
            if (vfx.IsAlive)
            {
                Object.Destroy(vfx.gameObject);
            }
        }
    }

    public void Delete(IVfx vfx)
    {
        Delete(vfx.Guid);
    }
}
