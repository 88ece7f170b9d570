using System;
using UnityEngine;

/// <summary>
/// A selectable tab holding one piece of data: a tap marks it selected among its siblings and hands
/// its data to OnCategoryClicked.
/// </summary>
public class Category : MonoBehaviour
{
    public UILabel label;
    public GameObject selected;
    public Action<object> OnCategoryClicked;
    private object _data;

    public void SetData(object data, string text, bool isSelected)
    {
        _data = data;
        label.text = text;
        Utils.SetActive(selected, isSelected);
    }

    public virtual void OnCategoryClick()
    {
        Utils.SetActive(selected, true);
        if (OnCategoryClicked != null)
        {
            OnCategoryClicked(_data);
        }
    }

    public void ResetAllCategory()
    {
        foreach (Category category in transform.parent.GetComponentsInChildren<Category>())
        {
            Utils.SetActive(category.selected, false);
        }
    }
}
