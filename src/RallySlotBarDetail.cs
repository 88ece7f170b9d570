using UnityEngine;

public class RallySlotBarDetail : MonoBehaviour
{
    public UILabel troopName;
    public UILabel troopCount;

    public void Setup(Unit unit)
    {
        troopName.text = unit.Class;
        troopCount.text = unit.Count.ToString();
    }
}
