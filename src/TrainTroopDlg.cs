/*
 * A dialog whose parameter names the building, its type and the unit.
 */
using UI;

public class TrainTroopDlg : Dialog
{
    public class Parameter : DialogParameter
    {
        public long BuildingID;
        public string BuildingType;
        public string UnitID;
    }
}
