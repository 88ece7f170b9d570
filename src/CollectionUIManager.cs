/*
 * A lazily created singleton that instantiates the collection UI prefab under a building's object,
 * opens it with the button entry and type, and returns the new component.
 */
using UnityEngine;

public class CollectionUIManager
{
    private const string PREFAB = "Prefab/City/CollectionUI";

    private static CollectionUIManager _instance;

    public static CollectionUIManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new CollectionUIManager();
            }
            return _instance;
        }
    }

    public CollectionUI OpenCollectionUI(Transform building, CityCircleBtnPara para, CollectionUI.CollectionType type)
    {
        GameObject prefab = AssetManager.Instance.HandyLoad(PREFAB, typeof(GameObject)) as GameObject;
        // Every call adds a fresh child under the building, and nothing here reuses or removes an
        // earlier one.
        CollectionUI ui = NGUITools.AddChild(building.gameObject, prefab).GetComponent<CollectionUI>();
        ui.Open(para, type);
        return ui;
    }
}
