public static class BuildingInfoUtils
{
    public static string GetAssetName(string buildingType)
    {
        return buildingType == "stronghold" ? "BuildingInfo/BuildingInfoStronghold" : "BuildingInfo/BuildingInfoBaseDlg";
    }
}
