/*
 * Renders one group quest row: its localized name, progress text from a present object built for
 * the quest, and either a claim button or a claimed mark depending on status. Claiming asks the
 * quest manager to claim this quest.
 */
using UnityEngine;

public class GroupQuestItemRenderer : MonoBehaviour
{
    public UILabel questName;
    public UILabel progressLabel;
    public UIButton claimButton;
    public GameObject claimed;

    private QuestData2 _quest;

    public void UpdateUI(QuestData2 quest)
    {
        _quest = quest;
        questName.text = Utils.XLAT(quest.Info.Loc_Name);
        // A new present is created on every UpdateUI and given quest data keyed by the quest id;
        // Refresh then works out its progress text.
        BasePresent present = BasePresent.Create(quest.Info.Category, quest.QuestID, quest.QuestID);
        present.Data = PresentDataFactory.Instance.CreateData(PresentData.DataType.Quest, quest.QuestID, quest.QuestID);
        present.Refresh();
        progressLabel.text = present.GetProgressContent();
        // Only a finished quest shows the button and only a claimed one shows the mark. Any other
        // status hides both.
        NGUITools.SetActive(claimButton.gameObject, quest.Status == (int)Quest_Status.finished);
        NGUITools.SetActive(claimed, quest.Status == (int)Quest_Status.claimed);
    }

    public void OnClaimClick()
    {
        PlayerData.inst.QuestManager.ClaimGroupItemQuest(_quest.QuestID, null);
    }

    public void Dispose()
    {
        _quest = null;
    }
}
