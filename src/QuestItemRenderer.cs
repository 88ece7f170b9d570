/*
 * Fills one quest row from config: the localized name, then progress and reward icon from a
 * presenter built for the quest.
 */
using UnityEngine;

public class QuestItemRenderer : MonoBehaviour
{
    public UILabel questName;
    public UILabel progressLabel;
    public UIProgressBar progressBar;
    public UITexture rewardIcon;

    public void SetData(long questId)
    {
        QuestInfo info = ConfigManager.inst.DB_Quest.GetData(questId);
        questName.text = Utils.XLAT(info.Loc_Name);
        BasePresent present = BasePresent.Create(info.Category, questId, questId);
        // The data is set before Refresh so that the progress and icon read it.
        present.Data = PresentDataFactory.Instance.CreateData(PresentData.DataType.Quest, questId, questId);
        present.Refresh();
        progressLabel.text = present.GetProgressContent();
        progressBar.value = present.GetProgressBarValue();
        BuilderFactory.Instance.HandyBuild(rewardIcon, present.GetRewardIcon());
    }

    /// <summary>
    /// Releases the texture that SetData built; call it before the row is reused.
    /// </summary>
    public void Clear()
    {
        BuilderFactory.Instance.Release(rewardIcon);
    }
}
