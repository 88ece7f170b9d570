/*
 * Rebuilds a grid of icons from a data list, one copy of the template for each entry.
 */
using System.Collections.Generic;
using UnityEngine;

public class IconGroup : MonoBehaviour
{
    public Icon iconTemplate;
    public UIGrid grid;

    private List<Icon> _icons = new List<Icon>();

    public void CreateIcon(List<IconData> datas)
    {
        // Old icons release their textures and are destroyed before new ones are made, so each
        // call replaces the whole set.
        foreach (Icon icon in _icons)
        {
            icon.Dispose();
            Destroy(icon.gameObject);
        }
        _icons.Clear();
        foreach (IconData data in datas)
        {
            Icon icon = Utils.DuplicateGOB(iconTemplate.gameObject, grid.transform).GetComponent<Icon>();
            // Each copy is switched on explicitly, so an inactive template still gives visible
            // icons.
            icon.gameObject.SetActive(true);
            icon.FeedData(data);
            _icons.Add(icon);
        }
        grid.Reposition();
    }
}
