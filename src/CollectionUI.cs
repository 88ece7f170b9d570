using UnityEngine;

/// <summary>
/// A button over a building for something ready there, such as trained troops to collect.
/// </summary>
public class CollectionUI : MonoBehaviour
{
    public enum CollectionType
    {
        TrainSoldier,
        IdleHint
    }

    public UIButton button;
    public UISprite icon;
    public UILabel title;

    private CityCircleBtnPara _para;

    public CollectionType CT { get; private set; }

    public void Open(CityCircleBtnPara para, CollectionType type)
    {
        _para = para;
        CT = type;
        icon.spriteName = para.icon;
        title.text = Utils.XLAT(para.titleid) ?? para.titleid;
    }

    public void Close()
    {
        transform.parent = null;
        Destroy(gameObject);
    }

    public void OnButtonClick()
    {
        _para.ed.Execute();
        if (_para.closeAfterClick)
        {
            Close();
        }
    }
}
