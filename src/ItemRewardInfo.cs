using UnityEngine;

/// <summary>
/// One reward flying to its counter: its icon and the count.
/// </summary>
public class ItemRewardInfo : MonoBehaviour
{
    public class Data
    {
        public string icon;
        public int count;
    }

    public UISprite iconSprite;
    public UILabel countLabel;

    public void SeedData(Data data)
    {
        BuilderFactory.Instance.HandyBuild(iconSprite, data.icon);
        countLabel.text = "+" + data.count;
    }
}
