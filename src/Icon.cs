using UnityEngine;

public class Icon : MonoBehaviour
{
    public UITexture texture;

    public UILabel desc;

    public UILabel count;

    public void StartAutoTip()
    {
    }

    public void StopAutoFillName()
    {
    }

    public void FeedData(IconData data)
    {
        BuilderFactory.Instance.HandyBuild(texture, data.image, null, true, false, string.Empty);
        desc.text = data.desc;
        count.text = data.count;
    }

    public void Dispose()
    {
        Destroy(gameObject);
    }
}
