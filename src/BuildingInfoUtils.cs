/*
 * Building info helpers: a map from building type to a table builder, filled only for stronghold,
 * and the info dialog asset for each type.
 */
using System.Collections.Generic;
using System.Globalization;

public static class BuildingInfoUtils
{
    public delegate void PrepareData(out string[] header, out List<string[]> rows, BuildingInfo info);

    /// <summary>
    /// The level table of a building type, a row a level from level 1: level, "+troops", (unused), power.
    /// </summary>
    public static Dictionary<string, PrepareData> PrepareDataMap = new Dictionary<string, PrepareData>
    {
        { "stronghold", PrepareLevels }
    };

    private static void PrepareLevels(out string[] header, out List<string[]> rows, BuildingInfo info)
    {
        header = new string[] { "level", "troops", "", "power" };
        rows = new List<string[]>();
        BuildingInfo row;
        // The loop stops at the first level with no config row, so a type with levels 1 to 25
        // gives 25 rows, and none at level 1 gives an empty list.
        for (int level = 1; (row = ConfigManager.inst.DB_Building.GetData(info.Type, level)) != null; level++)
        {
            // The invariant "#,0" format groups thousands with commas, so 12500 troops becomes
            // "+12,500" on every device locale.
            rows.Add(new string[] { level.ToString(), "+" + row.Troops.ToString("#,0", CultureInfo.InvariantCulture), "", row.Power.ToString("#,0", CultureInfo.InvariantCulture) });
        }
    }

    public static string GetAssetName(string buildingType)
    {
        // Stronghold has its own dialog; every other type shares the base dialog.
        return buildingType == "stronghold" ? "BuildingInfo/BuildingInfoStronghold" : "BuildingInfo/BuildingInfoBaseDlg";
    }
}
