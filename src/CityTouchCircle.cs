/*
 * Shows a ring of action buttons in one panel, which is loaded from a prefab the first time
 * Instance is read. Callers fill TypeList, and then Open clears the old buttons, clones the hidden
 * template once for each active entry, lays the clones out and shows the panel. A click runs the
 * entry's action and may close the panel. Dispose destroys the panel, so the next Instance read
 * loads a fresh copy.
 */
using System.Collections.Generic;
using UI;
using UnityEngine;

/// <summary>
/// The ring of action buttons around the selected building. TypeList is filled before Open and
/// emptied on Close.
/// </summary>
public class CityTouchCircle : MonoBehaviour
{
    private const string PREFAB = "CityTouchCircle";

    /// <summary>
    /// This is null until Instance is first read, and null again after Dispose. IsAvailable tests
    /// it without causing a load.
    /// </summary>
    private static CityTouchCircle _instance;

    public UILabel titleLabel;
    public UIGrid grid;
    public UIButton buttonTemplate;
    public UISprite buttonIcon;
    public UILabel buttonTitle;

    public List<CityCircleBtnPara> TypeList = new List<CityCircleBtnPara>();

    public static bool IsAvailable
    {
        get { return _instance != null; }
    }

    public static CityTouchCircle Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject prefab = AssetManager.Instance.HandyLoad(PREFAB, typeof(GameObject)) as GameObject;
                _instance = NGUITools.AddChild(UIManager.inst.ui2DCamera.gameObject, prefab).GetComponent<CityTouchCircle>();
                // The template stays hidden so that only its clones appear, and AddButton
                // activates each clone. The panel also stays hidden until Open.
                _instance.buttonTemplate.gameObject.SetActive(false);
                _instance.gameObject.SetActive(false);
            }
            return _instance;
        }
    }

    public string Title
    {
        set { titleLabel.text = value; }
    }

    /// <summary>
    /// The title is the building's name and level until someone sets another.
    /// </summary>
    public void Open(Transform target)
    {
        // Clearing first keeps a reopen from adding a second set of buttons beside the old ones.
        ClearButtons();
        CityManager.BuildingItem item = BuildingController.mSelectedBuildingItem;
        Title = item == null ? string.Empty : BuildingName(item.mType) + " " + item.mLevel;
        foreach (CityCircleBtnPara para in TypeList)
        {
            // Inactive entries stay in TypeList but get no button.
            if (para.isActive)
            {
                AddButton(para);
            }
        }
        grid.Reposition();
        gameObject.SetActive(true);
    }

    public void Close()
    {
        // Entries are not kept between openings, so each Open shows only what was added since the
        // last Close.
        TypeList.Clear();
        ClearButtons();
        gameObject.SetActive(false);
    }

    public void Dispose()
    {
        Destroy(gameObject);
        _instance = null;
    }

    private static string BuildingName(string type)
    {
        return Utils.XLAT(type + "_name") ?? type;
    }

    private void AddButton(CityCircleBtnPara para)
    {
        GameObject go = NGUITools.AddChild(grid.gameObject, buttonTemplate.gameObject);
        go.name = para.buttonId ?? para.titleid;
        go.SetActive(true);
        go.GetComponentInChildren<UISprite>(true).spriteName = para.icon;
        go.GetComponentInChildren<UILabel>(true).text = Utils.XLAT(para.titleid) ?? para.titleid;
        // The lambda captures this entry, so each button runs its own action.
        EventDelegate.Add(go.GetComponent<UIButton>().onClick, () => OnButton(para));
    }

    /// <summary>
    /// The action runs while the building is still selected, then the circle closes if it should.
    /// </summary>
    private void OnButton(CityCircleBtnPara para)
    {
        if (para.ed != null)
        {
            para.ed.Execute();
        }
        if (para.closeAfterClick)
        {
            UIManager.inst.CloseCityTouchCircle();
        }
    }

    private void ClearButtons()
    {
        // Walks backwards by index and detaches each child before Destroy, which Unity defers to
        // the end of the frame. A Reposition later in the same frame therefore no longer counts
        // the old buttons.
        for (int i = grid.transform.childCount - 1; i >= 0; i--)
        {
            GameObject child = grid.transform.GetChild(i).gameObject;
            child.transform.parent = null;
            Destroy(child);
        }
    }
}
