/*
 * Construction dialog whose parameter names a building id and its target level.
 */
using UI;

public class BuildingConstruction : Dialog
{
    public class Parameter : DialogParameter
    {
        public string buildingid;
        public long tarLevel;
    }
}
