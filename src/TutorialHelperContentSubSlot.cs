using UnityEngine;

/// <summary>
/// One advice entry of a row; a row's single entry leaves its name to the row.
/// </summary>
public class TutorialHelperContentSubSlot : MonoBehaviour
{
    [SerializeField]
    UILabel _name = null;

    public void SetData(AssistantMainInfo info, long sortId, bool single)
    {
        _name.text = single ? string.Empty : info.LocName;
    }

    public void ClearData()
    {
        _name.text = string.Empty;
    }
}
