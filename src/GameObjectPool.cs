/*
 * Reuses copies of one prefab. AddChild hands out the most recently released live copy under the
 * new parent, or makes a fresh child of the prefab. Release deactivates a copy and stacks it, and
 * Clear destroys the stacked copies.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Copies of one template; released copies are hidden and handed out again, and Clear destroys them.
/// </summary>
public class GameObjectPool
{
    private GameObject _prefab;
    private Stack<GameObject> _released = new Stack<GameObject>();

    public void Initialize(GameObject prefab, GameObject parent)
    {
        _prefab = prefab;
    }

    public GameObject AddChild(GameObject parent)
    {
        // Copies destroyed elsewhere compare equal to null in Unity; they are popped and dropped
        // without being reused.
        while (_released.Count > 0)
        {
            GameObject go = _released.Pop();
            if (go != null)
            {
                go.transform.parent = parent.transform;
                // A reused copy comes back still inactive from Release, so the caller has to
                // activate it, unlike a fresh child.
                return go;
            }
        }
        return NGUITools.AddChild(parent, _prefab);
    }

    public void Release(GameObject go)
    {
        go.SetActive(false);
        _released.Push(go);
    }

    public void Clear()
    {
        foreach (GameObject go in _released)
        {
            if (go != null)
            {
                // Copies that were handed out and never released are not destroyed here.
                Object.Destroy(go);
            }
        }
        _released.Clear();
    }
}
