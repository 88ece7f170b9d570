/*
 * Shows one reward: loads the icon into the texture and writes the count after an "x", e.g. count
 * 5 shows x5.
 */
using UnityEngine;

public class ItemRewardInfo : MonoBehaviour
{
    public class Data
    {
        public long count;
        public string icon;
    }

    public UITexture texture;
    public UILabel countLabel;

    public void SeedData(Data data)
    {
        BuilderFactory.Instance.HandyBuild(texture, data.icon);
        countLabel.text = "x" + data.count;
    }
}
