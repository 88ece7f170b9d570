/*
 * Shows one item icon with its count through ItemIconRenderer.
 */
using UnityEngine;

public class MutualAidItemIconRender : MonoBehaviour
{
    public ItemIconRenderer icon;

    public void SetData(long itemId, int count)
    {
        icon.SetData(itemId, string.Empty, true, count);
    }
}
