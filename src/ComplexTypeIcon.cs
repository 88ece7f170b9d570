using UnityEngine;

/// <summary>
/// An activity image: a texture, or (for buildings) a game object.
/// </summary>
public class ComplexTypeIcon : MonoBehaviour
{
    public enum ImageType
    {
        None,
        GO,
        UITexture
    }

    public enum SubType
    {
        None,
        Building,
        Daily,
        Items
    }

    public UITexture texture;

    public void SetData(string image, ImageType imageType, SubType subType)
    {
        BuilderFactory.Instance.HandyBuild(texture, image, null, true, false);
    }

    public void Clear()
    {
        BuilderFactory.Instance.Release(texture);
    }
}
