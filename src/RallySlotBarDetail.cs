/*
 * Labels one rally troop row: the localized name when a definition exists, otherwise the raw
 * class, plus the count.
 */
using UnityEngine;

public class RallySlotBarDetail : MonoBehaviour
{
    public UILabel troopName;
    public UILabel troopCount;

    public void Setup(Unit unit)
    {
        troopName.text = unit.Definition == null ? unit.Class : I2.Loc.ScriptLocalization.Get(unit.Definition.Troop_Name_LOC_ID, true);
        troopCount.text = unit.Count.ToString();
    }
}
