using UnityEngine;

public class ItemIconRenderer : MonoBehaviour
{
    public UITexture icon;

    public void SetData(long itemId)
    {
        ItemStaticInfo info = ConfigManager.inst.DB_Items.GetItem(itemId);
        if (info != null)
        {
            BuilderFactory.Instance.HandyBuild(icon, info.ImagePath, null, true, false, string.Empty);
        }
    }
}
