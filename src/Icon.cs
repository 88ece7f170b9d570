/*
 * Builds the icon texture from the data's image and copies the data's texts into the labels in
 * order.
 */
using UnityEngine;

/// <summary>
/// An item icon: its texture and its texts.
/// </summary>
public class Icon : MonoBehaviour
{
    public UITexture texture;
    public UILabel[] labels;

    public void FeedData(IconData data)
    {
        BuilderFactory.Instance.HandyBuild(texture, data.image, null, true, false);
        // Stops at the shorter of the labels and the texts, so extra labels keep their old text.
        for (int i = 0; i < labels.Length && i < data.contents.Length; i++)
        {
            labels[i].text = data.contents[i];
        }
    }

    public void StartAutoTip()
    {
    }

    public void StopAutoFillName()
    {
    }

    public void Dispose()
    {
        // Releases the texture built in FeedData; call this before destroying the icon.
        BuilderFactory.Instance.Release(texture);
    }
}
