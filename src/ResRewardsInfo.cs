using UnityEngine;

/// <summary>
/// A resource reward flying to its counter; the icon is the resource's.
/// </summary>
public class ResRewardsInfo : MonoBehaviour
{
    public enum ResType
    {
        Food,
        Wood,
        Ore,
        Silver,
        Steel
    }

    public class Data
    {
        public int count;
        public ResType rt;
    }

    public UISprite iconSprite;
    public UILabel countLabel;

    public void SeedData(Data data)
    {
        iconSprite.spriteName = "icon_" + data.rt.ToString().ToLower();
        countLabel.text = "+" + data.count;
    }
}
