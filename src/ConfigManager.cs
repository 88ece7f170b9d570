/*
 * Owns one instance of every config table and fills them from local JSON files in a single BuildDB
 * pass. For each file, Build resolves the local path and returns early when the file is absent,
 * logging only for required files. Otherwise it clears the table and hands the converted JSON to
 * that table's builder. The static helpers read one cell of an ArrayList row by column index and
 * turn missing or malformed cells into empty text, zero or false. ConfigParse relies on them for
 * every typed field.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

public class ConfigManager
{
    /// <summary>
    /// Created on the first read of inst and kept from then on.
    /// </summary>
    private static ConfigManager _inst;

    /// <summary>
    /// Holds arbitrary objects by internalId. It is written only through AddData, where a repeated
    /// id replaces the earlier object.
    /// </summary>
    private Dictionary<long, object> _datas = new Dictionary<long, object>();

    /// <summary>
    /// Every table is created together with the manager, so a table whose file has never loaded is
    /// empty rather than null.
    /// </summary>
    public ConfigProperties DB_Properties = new ConfigProperties();
    public ConfigAddress DB_Address = new ConfigAddress();
    public ConfigIAPPlatform DB_IAPPlatform = new ConfigIAPPlatform();
    /// <summary>
    /// This table uses its own loader, which keeps rows in a list ordered by internalId instead of
    /// in ConfigParse dictionaries.
    /// </summary>
    public ConfigIAPPlatformNew DB_IAPPlatform_New = new ConfigIAPPlatformNew();
    public ConfigIAPPrice DB_IAPPrice = new ConfigIAPPrice();
    public ConfigIAPGold DB_IAPGold = new ConfigIAPGold();
    public ConfigIAPMonthCard DB_IAPMonthCard = new ConfigIAPMonthCard();
    public ConfigWorldBoss DB_WorldBoss = new ConfigWorldBoss();
    public ConfigQuest DB_Quest = new ConfigQuest();
    public ConfigQuestGroup DB_QuestGroup = new ConfigQuestGroup();
    public ConfigQuestGroupMain DB_QuestGroupMain = new ConfigQuestGroupMain();
    public ConfigQuestLinkHUD DB_QuestLinkHud = new ConfigQuestLinkHUD();
    public ConfigAllianceQuest DB_AllianceQuest = new ConfigAllianceQuest();
    /// <summary>
    /// Tables that need no extra queries use the generic ConfigTable directly.
    /// </summary>
    public ConfigTable<NpcDialogInfo> DB_NpcDialog = new ConfigTable<NpcDialogInfo>();
    public ConfigAssistantType DB_AssistantType = new ConfigAssistantType();
    public ConfigAssistantGroup DB_AssistantGroup = new ConfigAssistantGroup();
    public ConfigTable<AssistantSortInfo> DB_AssistantSort = new ConfigTable<AssistantSortInfo>();
    public ConfigAssistantMain DB_AssistantMain = new ConfigAssistantMain();
    public ConfigTable<AchievementInfo> DB_Achievement = new ConfigTable<AchievementInfo>();
    public ConfigTable<AchievementMainInfo> DB_AchievementMain = new ConfigTable<AchievementMainInfo>();
    public ConfigTable<ValhallaAllianceAchievementInfo> DB_ValhallaAchievement = new ConfigTable<ValhallaAllianceAchievementInfo>();
    public ConfigTable<AllianceAchievementGroupInfo> DB_ValhallaAchievementGroup = new ConfigTable<AllianceAchievementGroupInfo>();
    public ConfigRuralBlock DB_RuralBlock = new ConfigRuralBlock();
    public ConfigBuilding DB_Building = new ConfigBuilding();
    public ConfigUnitStatistics DB_Unit_Statistics = new ConfigUnitStatistics();
    public ConfigItems DB_Items = new ConfigItems();
    public ConfigGameConfig DB_GameConfig = new ConfigGameConfig();
    public ConfigDragon DB_ConfigDragon = new ConfigDragon();
    public ConfigDragonSkillMain DB_ConfigDragonSkillMain = new ConfigDragonSkillMain();
    public ConfigDragonKnightLevel DB_DragonKnightLevel = new ConfigDragonKnightLevel();
    public ConfigFunction DB_Function = new ConfigFunction();
    public ConfigIAPPackageGroup DB_IAPPackageGroup = new ConfigIAPPackageGroup();
    public ConfigAlliancePackage DB_AlliancePackage = new ConfigAlliancePackage();
    public ConfigAlliancePackageHonorReward DB_AlliancePackageHonorReward = new ConfigAlliancePackageHonorReward();
    public ConfigAllianceActivityMainSub DB_AllianceActivityMainSub = new ConfigAllianceActivityMainSub();
    public ConfigAllianceActivityRequirement DB_AllianceActivityRequirement = new ConfigAllianceActivityRequirement();
    public ConfigAllianceActivityReward DB_AllianceActivityReward = new ConfigAllianceActivityReward();
    public ConfigAllianceActivityRankReward DB_AllianceActivityRankReward = new ConfigAllianceActivityRankReward();
    public ConfigAllianceActivityChest DB_AllianceActivityChest = new ConfigAllianceActivityChest();
    public ConfigAllianceHeroHallSmelter DB_AllianceHeroHallSmelter = new ConfigAllianceHeroHallSmelter();
    public ConfigAlliancePersonalChest DB_AlliancePersonalChest = new ConfigAlliancePersonalChest();
    public ConfigAllianceShop DB_AllianceShop = new ConfigAllianceShop();
    public ConfigRallySlot DB_RallySlot = new ConfigRallySlot();
    public ConfigDropMain DB_DropMain = new ConfigDropMain();
    public ConfigTradeAssistanceMain DB_TradeAssistanceMain = new ConfigTradeAssistanceMain();
    public ConfigSuperLoginMain DB_SuperLoginMain = new ConfigSuperLoginMain();
    public ConfigDropGroup DB_DropGroup = new ConfigDropGroup();
    public ConfigAltarSummonRewardMain DB_ConfigAltarSummonRewardMain = new ConfigAltarSummonRewardMain();
    public ConfigDailyActivies DB_DailyActivies = new ConfigDailyActivies();
    public ConfigTable<ConfigActivitySevenDayGroupInfo> DB_ActivitySevenDayGroup = new ConfigTable<ConfigActivitySevenDayGroupInfo>();
    public ConfigActivitySevenDayLoginReward DB_ActivitySevenDayLoginReward = new ConfigActivitySevenDayLoginReward();
    public ConfigActivitySevenDayQuestChest DB_ActivitySevenDayQuestChest = new ConfigActivitySevenDayQuestChest();
    public ConfigActivitySevenDayQuestTab DB_ActivitySevenDayQuestTab = new ConfigActivitySevenDayQuestTab();
    public ConfigActivitySevenDayQuestMain DB_ActivitySevenDayQuestMain = new ConfigActivitySevenDayQuestMain();
    public ConfigTimeLimitGoalMain DB_TimeLimitGoalMain = new ConfigTimeLimitGoalMain();
    public ConfigParliamentHero DB_ParliamentHero = new ConfigParliamentHero();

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

    /// <summary>
    /// Files load one after another in this order. An exception from any read or builder ends the
    /// whole pass, so tables later in the list keep whatever they held before.
    /// </summary>
    public void BuildDB()
    {
        // Only the entries that leave required at its default log an error when their file is
        // absent: properties, address, the quest tables, quest_link_hud, alliance_quest and
        // npc_dialog. All the others are skipped silently.
        Build("properties.json", DB_Properties.Clear, DB_Properties.BuildDB);
        Build("address.json", DB_Address.Clear, DB_Address.BuildDB);
        Build("iap_platform.json", DB_IAPPlatform.Clear, DB_IAPPlatform.BuildDB, false);
        Build("iap_platform_new.json", DB_IAPPlatform_New.Clear, DB_IAPPlatform_New.BuildDB, false);
        Build("iap_price_default.json", DB_IAPPrice.Clear, DB_IAPPrice.BuildDB, false);
        Build("iap_gold.json", DB_IAPGold.Clear, DB_IAPGold.BuildDB, false);
        Build("iap_monthcard.json", DB_IAPMonthCard.Clear, DB_IAPMonthCard.BuildDB, false);
        Build("world_boss.json", DB_WorldBoss.Clear, DB_WorldBoss.BuildDB, false);
        Build("quest.json", DB_Quest.Clear, DB_Quest.BuildDB);
        Build("quest_group.json", DB_QuestGroup.Clear, DB_QuestGroup.BuildDB);
        Build("quest_group_main.json", DB_QuestGroupMain.Clear, DB_QuestGroupMain.BuildDB);
        // An empty clear delegate wipes nothing beforehand, so whether rows from an earlier load
        // survive depends on that table's own BuildDB.
        Build("quest_link_hud.json", delegate { }, DB_QuestLinkHud.BuildDB);
        Build("alliance_quest.json", delegate { }, DB_AllianceQuest.BuildDB);
        Build("npc_dialog.json", DB_NpcDialog.Clear, DB_NpcDialog.BuildDB);
        Build("assistant_type.json", DB_AssistantType.Clear, DB_AssistantType.BuildDB, false);
        Build("assistant_group.json", DB_AssistantGroup.Clear, DB_AssistantGroup.BuildDB, false);
        Build("assistant_sort.json", DB_AssistantSort.Clear, DB_AssistantSort.BuildDB, false);
        Build("assistant_main.json", DB_AssistantMain.Clear, DB_AssistantMain.BuildDB, false);
        Build("achievement.json", DB_Achievement.Clear, DB_Achievement.BuildDB, false);
        Build("achievement_main.json", DB_AchievementMain.Clear, DB_AchievementMain.BuildDB, false);
        Build("valhalla_achievement.json", DB_ValhallaAchievement.Clear, DB_ValhallaAchievement.BuildDB, false);
        Build("valhalla_achievement_group.json", DB_ValhallaAchievementGroup.Clear, DB_ValhallaAchievementGroup.BuildDB, false);
        Build("rural_block.json", DB_RuralBlock.Clear, DB_RuralBlock.BuildDB, false);
        Build("building.json", DB_Building.Clear, DB_Building.BuildDB, false);
        Build("unit_statistics.json", DB_Unit_Statistics.Clear, DB_Unit_Statistics.BuildDB, false);
        Build("items.json", DB_Items.Clear, DB_Items.BuildDB, false);
        Build("game_config.json", DB_GameConfig.Clear, DB_GameConfig.BuildDB, false);
        Build("dragon.json", DB_ConfigDragon.Clear, DB_ConfigDragon.BuildDB, false);
        Build("dragon_skill_main.json", DB_ConfigDragonSkillMain.Clear, DB_ConfigDragonSkillMain.BuildDB, false);
        Build("dragon_knight_level.json", DB_DragonKnightLevel.Clear, DB_DragonKnightLevel.BuildDB, false);
        Build("function.json", DB_Function.Clear, DB_Function.BuildDB, false);
        Build("iap_package_group.json", DB_IAPPackageGroup.Clear, DB_IAPPackageGroup.BuildDB, false);
        Build("alliance_package.json", DB_AlliancePackage.Clear, DB_AlliancePackage.BuildDB, false);
        Build("alliance_package_honor_reward.json", DB_AlliancePackageHonorReward.Clear, DB_AlliancePackageHonorReward.BuildDB, false);
        Build("alliance_activity_main_sub.json", delegate { }, DB_AllianceActivityMainSub.BuildDB, false);
        Build("alliance_activity_requirement.json", delegate { }, DB_AllianceActivityRequirement.BuildDB, false);
        Build("alliance_activity_reward.json", delegate { }, DB_AllianceActivityReward.BuildDB, false);
        Build("alliance_activity_rank_reward.json", delegate { }, DB_AllianceActivityRankReward.BuildDB, false);
        Build("alliance_activity_chest.json", DB_AllianceActivityChest.Clear, DB_AllianceActivityChest.BuildDB, false);
        Build("alliance_hero_hall_smelter.json", DB_AllianceHeroHallSmelter.Clear, DB_AllianceHeroHallSmelter.BuildDB, false);
        Build("alliance_personal_chest.json", DB_AlliancePersonalChest.Clear, DB_AlliancePersonalChest.BuildDB, false);
        Build("alliance_shop.json", delegate { }, DB_AllianceShop.BuildDB, false);
        Build("rally_slot.json", delegate { }, DB_RallySlot.BuildDB, false);
        Build("drop_main.json", DB_DropMain.Clear, DB_DropMain.BuildDB, false);
        Build("trade_assistance_main.json", DB_TradeAssistanceMain.Clear, DB_TradeAssistanceMain.BuildDB, false);
        Build("super_login_main.json", DB_SuperLoginMain.Clear, DB_SuperLoginMain.BuildDB, false);
        Build("drop_group.json", DB_DropGroup.Clear, DB_DropGroup.BuildDB, false);
        Build("altar_summon_reward_main.json", DB_ConfigAltarSummonRewardMain.Clear, DB_ConfigAltarSummonRewardMain.BuildDB, false);
        // Both daily files feed the same object without clearing it. BuildDB replaces only the
        // activity dictionary and BuildRewardDB only the reward dictionary, and BuildRewardDB also
        // recomputes MaxPoint and every chest ratio, so neither load erases the other.
        Build("daily_activity.json", delegate { }, DB_DailyActivies.BuildDB, false);
        Build("daily_activity_reward.json", delegate { }, DB_DailyActivies.BuildRewardDB, false);
        Build("activity_seven_day_group.json", DB_ActivitySevenDayGroup.Clear, DB_ActivitySevenDayGroup.BuildDB, false);
        Build("activity_seven_day_login_reward.json", DB_ActivitySevenDayLoginReward.Clear, DB_ActivitySevenDayLoginReward.BuildDB, false);
        Build("activity_seven_day_quest_chest.json", DB_ActivitySevenDayQuestChest.Clear, DB_ActivitySevenDayQuestChest.BuildDB, false);
        Build("activity_seven_day_quest_tab.json", DB_ActivitySevenDayQuestTab.Clear, DB_ActivitySevenDayQuestTab.BuildDB, false);
        Build("activity_seven_day_quest_main.json", DB_ActivitySevenDayQuestMain.Clear, DB_ActivitySevenDayQuestMain.BuildDB, false);
        Build("time_limit_goal_main.json", DB_TimeLimitGoalMain.Clear, DB_TimeLimitGoalMain.BuildDB, false);
        Build("parliament_hero.json", DB_ParliamentHero.Clear, DB_ParliamentHero.BuildDB, false);
    }

    /// <summary>
    /// required only decides whether an absence is logged. A missing file returns before clear
    /// runs, leaving the table's current contents as they were.
    /// </summary>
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
        // Clear runs only once the file is known to exist, immediately before the build. If
        // reading, conversion or the builder throws, this table is left cleared.
        clear();
        // The whole file is read as text and converted in one step, and each builder casts the
        // result to Hashtable itself.
        build(Utils.Json2Object(File.ReadAllText(path), true));
    }

    public void AddData(long internalId, object data)
    {
        _datas[internalId] = data;
    }

    /// <summary>
    /// Returns -1 when no header matches, and Cell treats a negative index as a missing cell.
    /// </summary>
    public static int GetIndex(ArrayList headers, string name)
    {
        return headers.IndexOf(name);
    }

    /// <summary>
    /// A null row, an index outside the row or a null cell all give empty text. Other cells are
    /// formatted with the invariant culture, so 1.5 stays "1.5" under any device locale.
    /// </summary>
    public static string GetString(ArrayList row, int index)
    {
        object cell = Cell(row, index);
        return cell == null ? string.Empty : Convert.ToString(cell, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Goes through GetDouble and truncates toward zero: "3.9" gives 3, "-2.5" gives -2, and
    /// non-numeric text gives 0.
    /// </summary>
    public static int GetInt(ArrayList row, int index)
    {
        return (int)GetDouble(row, index);
    }

    /// <summary>
    /// A real bool cell is returned as it is. Otherwise any nonzero number counts as true, and so
    /// does the text "true" in any letter case. For example, 2 or "TRUE" give true, while "0",
    /// "yes" and an empty cell give false.
    /// </summary>
    public static bool GetBool(ArrayList row, int index)
    {
        object cell = Cell(row, index);
        if (cell is bool)
        {
            return (bool)cell;
        }
        return GetDouble(row, index) != 0 || "true".Equals(GetString(row, index).ToLower());
    }

    /// <summary>
    /// Parses the invariant text with Float style, which allows a sign, decimals and exponents but
    /// not group separators. "1e3" gives 1000, while "1,000" fails and leaves 0.
    /// </summary>
    public static double GetDouble(ArrayList row, int index)
    {
        double value;
        double.TryParse(GetString(row, index), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        return value;
    }

    /// <summary>
    /// The bounds check means a bad index yields null instead of throwing.
    /// </summary>
    private static object Cell(ArrayList row, int index)
    {
        return row == null || index < 0 || index >= row.Count ? null : row[index];
    }
}
