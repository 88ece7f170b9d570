/*
 * Shows one resource reward as an icon and a "+count" label, for example 1500 shown as "+1500".
 * GetEnumType turns a resource name into ResType ignoring case, and throws on an unknown name.
 */
using System;
using UnityEngine;

public class ResRewardsInfo : MonoBehaviour
{
    public enum ResType
    {
        Food,
        Silver,
        Ore,
        Wood,
        Coin,
        Steel
    }

    public class Data
    {
        public long count;
        public ResType rt;
    }

    public UISprite icon;
    public UILabel countLabel;

    public static ResType GetEnumType(string type)
    {
        return (ResType)Enum.Parse(typeof(ResType), type, true);
    }

    public void SeedData(Data data)
    {
        // Silver, for example, gives the sprite "icon_silver".
        icon.spriteName = "icon_" + data.rt.ToString().ToLower();
        countLabel.text = "+" + data.count;
    }
}
