/*
 * Shows an item's config image together with either a count or a free text.
 */
using UnityEngine;

public class ItemIconRenderer : MonoBehaviour
{
    public UITexture icon;
    public UILabel count;

    public void SetData(long itemId, string text = "", bool showCount = false, int itemCount = 0)
    {
        ItemStaticInfo info = ConfigManager.inst.DB_Items.GetItem(itemId);
        if (info != null)
        {
            BuilderFactory.Instance.HandyBuild(icon, info.ImagePath);
        }
        // With showCount the number is shown and the text is ignored; otherwise the text is shown,
        // empty by default. An unknown item leaves the old image in place.
        count.text = showCount ? itemCount.ToString() : text;
    }
}
