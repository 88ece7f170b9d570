/*
 * Assistant task that focuses a building. When Param2 names a touch-circle entry, it checks each
 * second for that entry's button, marks the button with a hint, and finishes the task when it is
 * clicked.
 */
using UnityEngine;

public class TinyAssistantFocusBuildTask : TinyAssistantTask
{
    private UIButton _button;

    protected override string LinkHubClassName()
    {
        // Follows the same choice, giving the class name of whichever link data GetLinkHudData
        // builds.
        return GetLinkHudData().GetType().Name;
    }

    /// <summary>
    /// A given building id points at that building; a type the city map lacks is a standing
    /// building of the scene, such as the knights hall.
    /// </summary>
    protected override LPBase GetLinkHudData()
    {
        if (Data.ExtraData > 0)
        {
            return new LPFocusSpecificBuilding() { id = Data.ExtraData };
        }
        if (CityManager.inst.GetHighestBuildingLevelFor(Data.Param1) < 0)
        {
            return new LPFocusConstantBuilding() { buildingType = Data.Param1 };
        }
        return new LPFocusBuilding() { buildingType = Data.Param1 };
    }

    protected override void ExecuteDefault()
    {
        base.ExecuteDefault();
        if (!string.IsNullOrEmpty(Data.Param2))
        {
            Oscillator.Instance.secondEvent += OnProcess;
        }
    }

    private void OnProcess(int time)
    {
        // IsAvailable is checked before Instance is touched; until the circle is shown, the poll
        // just waits.
        if (!CityTouchCircle.IsAvailable || !CityTouchCircle.Instance.gameObject.activeInHierarchy)
        {
            return;
        }
        CityCircleBtnPara para = CityTouchCircle.Instance.TypeList.Find(p => p.titleid == Data.Param2);
        // The button is found by buttonId, or by titleid when buttonId is null.
        GameObject button = para == null ? null : Utils.FindChild(CityTouchCircle.Instance.grid.gameObject, para.buttonId ?? para.titleid);
        if (button != null)
        {
            // Unsubscribing here makes sure the hint and the click handler are attached only once.
            Oscillator.Instance.secondEvent -= OnProcess;
            LinkerHub.Instance.MountHint(button.transform);
            _button = button.GetComponent<UIButton>();
            EventDelegate.Add(_button.onClick, Finish);
        }
    }

    protected override void DiposeExtraData()
    {
        // Both are undone, so a disposed task neither keeps polling nor finishes from a later
        // click.
        Oscillator.Instance.secondEvent -= OnProcess;
        if (_button != null)
        {
            EventDelegate.Remove(_button.onClick, Finish);
        }
    }
}
