using UnityEngine;

/// <summary>
/// The name shown over a map tile.
/// </summary>
public class SpriteBanner : MonoBehaviour
{
    [SerializeField]
    protected TextMesh m_NameLabel;
    [SerializeField]
    protected Renderer m_NameRenderer;

    public string Name
    {
        get { return m_NameLabel.text; }
        set { m_NameLabel.text = value; }
    }

    public virtual void UpdateUI(TileData tile)
    {
    }
}
