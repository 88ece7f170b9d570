/*
 * Stronghold info dialog; its parameter carries the city building item to show.
 */
using UI;

public class BuildingInfoStronghold : Dialog
{
    public class Parameter : DialogParameter
    {
        public CityManager.BuildingItem buildingItem;
    }
}
