/*
 * Instantiates the prefab at spineobjectpath as a child, replacing any instance made earlier.
 */
using UnityEngine;

public class SpineGenerator : MonoBehaviour
{
    public string spineobjectpath;

    private GameObject _spine;

    public void StartLoad()
    {
        if (_spine != null)
        {
            Destroy(_spine);
        }
        GameObject prefab = AssetManager.Instance.HandyLoad(spineobjectpath) as GameObject;
        if (prefab != null)
        {
            // Passing false keeps the prefab's local position, rotation and scale under this
            // transform.
            _spine = Instantiate(prefab, transform, false);
        }
    }
}
