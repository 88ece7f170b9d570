/*
 * Stores the fund amount given to FeedData, then loads the alliance fund texture into fundImage
 * and writes the amount into fundCount.
 */
using UnityEngine;

public class AllianceFundRender : MonoBehaviour
{
    public UITexture fundImage;
    public UILabel fundCount;

    private int count;

    public void FeedData(int count){
        this.count = count;
        this.UpdateUI();
    }

    void UpdateUI()
    {
        BuilderFactory.Instance.HandyBuild(fundImage, "Texture/Alliance/alliance_fund", null, true, false, string.Empty);
        fundCount.text = count.ToString();
    }
}
