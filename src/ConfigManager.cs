using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

public class ConfigManager
{
    private static ConfigManager _inst;

    private Dictionary<long, object> _datas = new Dictionary<long, object>();

    public ConfigProperties DB_Properties = new ConfigProperties();
    public ConfigAddress DB_Address = new ConfigAddress();
    public ConfigIAPPlatform DB_IAPPlatform = new ConfigIAPPlatform();
    public ConfigIAPPlatformNew DB_IAPPlatform_New = new ConfigIAPPlatformNew();
    public ConfigIAPPrice DB_IAPPrice = new ConfigIAPPrice();
    public ConfigIAPGold DB_IAPGold = new ConfigIAPGold();
    public ConfigIAPMonthCard DB_IAPMonthCard = new ConfigIAPMonthCard();
    public ConfigBuilding DB_Building = new ConfigBuilding();
    public ConfigUnitStatistics DB_Unit_Statistics = new ConfigUnitStatistics();
    public ConfigItems DB_Items = new ConfigItems();
    public ConfigGameConfig DB_GameConfig = new ConfigGameConfig();

    public static ConfigManager inst
    {
        get
        {
            if (_inst == null)
            {
                _inst = new ConfigManager();
            }
            return _inst;
        }
    }

    public void BuildDB()
    {
        Build("properties.json", DB_Properties.Clear, DB_Properties.BuildDB);
        Build("address.json", DB_Address.Clear, DB_Address.BuildDB);
        Build("iap_platform.json", DB_IAPPlatform.Clear, DB_IAPPlatform.BuildDB, false);
        Build("iap_platform_new.json", DB_IAPPlatform_New.Clear, DB_IAPPlatform_New.BuildDB, false);
        Build("iap_price_default.json", DB_IAPPrice.Clear, DB_IAPPrice.BuildDB, false);
        Build("iap_gold.json", DB_IAPGold.Clear, DB_IAPGold.BuildDB, false);
        Build("iap_monthcard.json", DB_IAPMonthCard.Clear, DB_IAPMonthCard.BuildDB, false);
        Build("building.json", DB_Building.Clear, DB_Building.BuildDB, false);
        Build("unit_statistics.json", DB_Unit_Statistics.Clear, DB_Unit_Statistics.BuildDB, false);
        Build("items.json", DB_Items.Clear, DB_Items.BuildDB, false);
        Build("game_config.json", DB_GameConfig.Clear, DB_GameConfig.BuildDB, false);
    }

    private void Build(string key, Action clear, Action<object> build, bool required = true)
    {
        string path = NetApi.inst.BuildLocalPath(key);
        if (!File.Exists(path))
        {
            if (required)
            {
                D.error("config file missing: {0}", key);
            }
            return;
        }
        clear();
        build(Utils.Json2Object(File.ReadAllText(path), true));
    }

    public void AddData(long internalId, object data)
    {
        _datas[internalId] = data;
    }

    public static int GetIndex(ArrayList headers, string name)
    {
        return headers.IndexOf(name);
    }

    public static string GetString(ArrayList row, int index)
    {
        object cell = Cell(row, index);
        return cell == null ? string.Empty : Convert.ToString(cell, CultureInfo.InvariantCulture);
    }

    public static int GetInt(ArrayList row, int index)
    {
        return (int)GetDouble(row, index);
    }

    public static bool GetBool(ArrayList row, int index)
    {
        object cell = Cell(row, index);
        if (cell is bool)
        {
            return (bool)cell;
        }
        return GetDouble(row, index) != 0 || "true".Equals(GetString(row, index).ToLower());
    }

    public static double GetDouble(ArrayList row, int index)
    {
        double value;
        double.TryParse(GetString(row, index), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        return value;
    }

    private static object Cell(ArrayList row, int index)
    {
        return row == null || index < 0 || index >= row.Count ? null : row[index];
    }
}
