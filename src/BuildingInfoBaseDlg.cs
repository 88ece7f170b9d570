/*
 * Shared building info dialog; its parameter carries the city building item to show.
 */
using UI;

public class BuildingInfoBaseDlg : Dialog
{
    public class Parameter : DialogParameter
    {
        public CityManager.BuildingItem buildingItem;
    }
}
