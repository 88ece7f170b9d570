/*
 * Shows the step's Param1 as the only line of an NPC dialog popup, and the task finishes when that
 * popup is closed.
 */
using System.Collections.Generic;
using UI;

public class TinyAssistantNpcDialogTask : TinyAssistantTask
{
    protected override void ExecuteDefault()
    {
        NpcDialogPopup.Parameter parameter = new NpcDialogPopup.Parameter();
        parameter.npcDialogs = new List<string>() { Data.Param1 };
        parameter.onCloseHandler = Finish;
        UIManager.inst.OpenPopup("GroupQuest/NpcDialogPopup", parameter);
    }
}
