using UnityEngine;

/// <summary>
/// A selectable tab of a list: its label, its selected mark, and the data it reports when picked.
/// </summary>
public class Category : MonoBehaviour
{
    [SerializeField]
    private UILabel _label;
    [SerializeField]
    private GameObject _selected;

    private object _data;
    public System.Action<object> OnCategoryClicked;

    public void SetData(object data, string text, bool selected = false)
    {
        _data = data;
        _label.text = text;
        _selected.SetActive(selected);
    }

    public virtual void OnCategoryClick()
    {
        ResetCategory();
        if (OnCategoryClicked != null)
        {
            OnCategoryClicked(_data);
        }
    }

    /// <summary>
    /// Clears the selected mark of this category and its siblings.
    /// </summary>
    public void ResetAllCategory()
    {
        foreach (Category category in transform.parent.GetComponentsInChildren<Category>(true))
        {
            category._selected.SetActive(false);
        }
    }

    /// <summary>
    /// Marks this category as the selected one among its siblings.
    /// </summary>
    public void ResetCategory()
    {
        foreach (Category category in transform.parent.GetComponentsInChildren<Category>(true))
        {
            category._selected.SetActive(category == this);
        }
    }
}
