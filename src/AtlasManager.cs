using UnityEngine;

/// <summary>
/// Atlas manager, include several atlas.
/// </summary>
public class AtlasManager : MonoBehaviour {

    private static AtlasManager _inst;

    public UIAtlas atlasCommon;
    public UIAtlas atlasBasicGui;
    public UIAtlas atlasGemIcons;
    public UIAtlas atlasPVETiles;
    public UIAtlas atlasGUI_2;
    public UIAtlas atlasScene_UI;
    public UIAtlas atlasLordTitle_UI;

    public static AtlasManager inst
    {
        get
        {
            return _inst;
        }
    }

    /// <summary>
    /// inst is null until this object has woken, and a later instance replaces it.
    /// </summary>
    private void Awake()
    {
        _inst = this;
    }
	
	void Start ()
    {
	
	}

    // Update is called once per frame
    void Update()
    {

    }
}
