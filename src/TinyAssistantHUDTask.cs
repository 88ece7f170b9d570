/*
 * Points the assistant's link hint at a button of the public HUD: the base task is told the hint's
 * class name and asks for a focus-button description whose button name depends on the step's HUD
 * type.
 */
using TinyAssistantType = TinyAssistantProxy.AssistantType;

public class TinyAssistantHUDTask : TinyAssistantTask
{
    protected override string LinkHubClassName()
    {
        return "LPFocusButton";
    }

    /// <summary>
    /// Maps each HUD_ assistant type to the matching LinkerHub button name; any other type gets
    /// null, so no button description is built.
    /// </summary>
    protected override LPBase GetLinkHudData()
    {
        switch (Data.Type)
        {
            case TinyAssistantType.HUD_QUEST:
                return new LPFocusButton() { buttonName = LinkerHub.BtnQuest };
            case TinyAssistantType.HUD_ALLIANCE:
                return new LPFocusButton() { buttonName = LinkerHub.BtnAlliance };
            case TinyAssistantType.HUD_KINGDOM:
                return new LPFocusButton() { buttonName = LinkerHub.BtnKingdom };
            case TinyAssistantType.HUD_SEARCH_MONSTER:
                return new LPFocusButton() { buttonName = LinkerHub.BtnSearch };
            case TinyAssistantType.HUD_PLAYER:
                return new LPFocusButton() { buttonName = LinkerHub.BtnHero };
            case TinyAssistantType.HUD_GOLD:
                return new LPFocusButton() { buttonName = LinkerHub.BtnGold };
            case TinyAssistantType.HUD_GROUP_QUEST:
                return new LPFocusButton() { buttonName = LinkerHub.BtnGroupQuest };
        }
        return null;
    }
}
