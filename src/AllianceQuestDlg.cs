/*
 * Alliance quest list. For each quest id in the local timer-quest table that has config, one label
 * is cloned from itemPrefab under grid and tracked in _items, so Clear can destroy the labels.
 */
using System.Collections.Generic;
using UnityEngine;

public class AllianceQuestDlg : MonoBehaviour
{
    public UILabel itemPrefab;
    public UIGrid grid;

    private List<GameObject> _items = new List<GameObject>();

    public void StartLoadAllainceQuest()
    {
        // Calling this again without Clear adds a second set of labels; ids with no quest config
        // are skipped.
        foreach (long questId in DB.DBManager.inst.DB_Local_TimerQuest.GetTotalQuests())
        {
            AllianceQuestInfo info = ConfigManager.inst.DB_AllianceQuest.Get(questId);
            if (info != null)
            {
                GameObject go = Utils.DuplicateGOB(itemPrefab.gameObject, grid.transform);
                go.GetComponent<UILabel>().text = info.Name;
                Utils.SetActive(go, true);
                _items.Add(go);
            }
        }
        // The grid is laid out once, after all labels exist.
        grid.Reposition();
    }

    public void Clear()
    {
        foreach (GameObject go in _items)
        {
            Destroy(go);
        }
        _items.Clear();
    }
}
