/*
 * Shows one reward's icon and an "x"-prefixed count, so a value of 5 gives "x5"; Clear releases
 * the icon.
 */
using UnityEngine;

public class QuestRewardSlotEmpire : MonoBehaviour
{
    public UITexture icon;
    public UILabel count;

    public void Setup(QuestReward reward)
    {
        BuilderFactory.Instance.HandyBuild(icon, reward.GetRewardIconName());
        count.text = "x" + reward.GetValue();
    }

    public void Clear()
    {
        BuilderFactory.Instance.Release(icon);
    }
}
