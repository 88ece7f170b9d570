/*
 * Routes server replies into the client's player tables: each top-level key of a reply Hashtable,
 * such as "city" or "march", maps to an update callback and a remove callback, and UpdateDatas or
 * RemoveDatas calls the callbacks of every key present with that key's value and the update time.
 * The single instance is created lazily on first access to inst, and its constructor registers
 * every table. Hero and dragon knight items go to two separate InventoryDB instances chosen by
 * BagType.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace DB
{
    public class DBManager
    {
        /// <summary>
        /// Backing field for inst; null until the first access.
        /// </summary>
        private static DBManager _inst;

        /// <summary>
        /// Set true by the first UpdateDatas call, even when the reply holds no known table, and
        /// never reset here; RemoveDatas leaves it alone.
        /// </summary>
        public bool Initialized;

        /// <summary>
        /// Table key to update callback, kept one-to-one with _removers by AddTable.
        /// </summary>
        private Dictionary<string, Action<object, long>> _updaters = new Dictionary<string, Action<object, long>>();
        private Dictionary<string, Action<object, long>> _removers = new Dictionary<string, Action<object, long>>();

        public readonly OfflineVerificationDB DB_OfflineVerification = new OfflineVerificationDB();
        public readonly RallyDB DB_Rally = new RallyDB();
        public readonly AllianceDB DB_Alliance = new AllianceDB();
        public readonly UserDB DB_User = new UserDB();
        public readonly WonderDB DB_Wonder = new WonderDB();
        public readonly QuestDB DB_Quest = new QuestDB();
        public readonly TimerQuestDB DB_Local_TimerQuest = new TimerQuestDB();
        public readonly UserProfileDB DB_UserProfileDB = new UserProfileDB();
        public readonly AllianceStatsDB DB_AllianceStats = new AllianceStatsDB();
        public readonly DragonSkillDB DB_DragonSkill = new DragonSkillDB();
        public readonly KeyedDB<long, BaseData> DB_DragonKnightTalent = new KeyedDB<long, BaseData>("talent_id");
        public readonly KeyedDB<long, AchievementData> DB_Achievements = new KeyedDB<long, AchievementData>("achievement_id");
        /// <summary>
        /// Only the Hero and DragonKnight bags exist, so GetInventory with any other BagType throws
        /// KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<BagType, InventoryDB> _inventories = new Dictionary<BagType, InventoryDB> { { BagType.Hero, new InventoryDB() }, { BagType.DragonKnight, new InventoryDB() } };
        public readonly HeroDB DB_hero = new HeroDB();
        public readonly DragonDB DB_Dragon = new DragonDB();
        public readonly StatsDB DB_Stats = new StatsDB();
        public readonly AllianceHospitalDB DB_AllianceHospital = new AllianceHospitalDB();
        public readonly CityDB DB_City = new CityDB();
        public readonly CityMapDB DB_CityMap = new CityMapDB();
        public readonly MarchDB DB_March = new MarchDB();
        public readonly DragonKnightDB DB_DragonKnight = new DragonKnightDB();
        public readonly MarketPlaceDB DB_MarketPlace = new MarketPlaceDB();
        public readonly WatchTowerDB DB_WatchTower = new WatchTowerDB();
        public readonly DailyActivesDB DB_DailyActives = new DailyActivesDB();
        public readonly ActivitySevenDayDB DB_ActivitySevenDay = new ActivitySevenDayDB();
        public readonly ActivitySevenDayQuestDB DB_ActivitySevenDayQuest = new ActivitySevenDayQuestDB();

        public static DBManager inst
        {
            get
            {
                if (_inst == null)
                {
                    _inst = new DBManager();
                }
                return _inst;
            }
        }

        /// <summary>
        /// A reply's tables are applied in the order they are added here, jobs first, so that a job
        /// is in before the rows that name it.
        /// </summary>
        private DBManager()
        {
            // Jobs go to the JobManager singleton rather than a table held here.
            AddTable("job", JobManager.Instance.UpdateDatas, JobManager.Instance.RemoveDatas);
            AddTable(OfflineVerificationData.Params.KEY, DB_OfflineVerification.UpdateDatas, DB_OfflineVerification.RemoveDatas);
            AddTable("rally", DB_Rally.UpdateDatas, DB_Rally.RemoveDatas);
            AddTable("alliance", DB_Alliance.UpdateDatas, DB_Alliance.RemoveDatas);
            AddTable("user", DB_User.UpdateDatas, DB_User.RemoveDatas);
            AddTable("wonder", DB_Wonder.UpdateDatas, DB_Wonder.RemoveDatas);
            AddTable(QuestDB.KEY, DB_Quest.UpdateDatas, DB_Quest.RemoveDatas);
            AddTable(TimerQuestDB.KEY, DB_Local_TimerQuest.UpdateDatas, DB_Local_TimerQuest.RemoveDatas);
            AddTable("user_profile", DB_UserProfileDB.UpdateDatas, DB_UserProfileDB.RemoveDatas);
            AddTable("alliance_stats", DB_AllianceStats.UpdateDatas, DB_AllianceStats.RemoveDatas);
            AddTable("dragon_skill", DB_DragonSkill.UpdateDatas, DB_DragonSkill.RemoveDatas);
            AddTable("dragon_knight_talent", DB_DragonKnightTalent.UpdateDatas, DB_DragonKnightTalent.RemoveDatas);
            AddTable("achievement", DB_Achievements.UpdateDatas, DB_Achievements.RemoveDatas);
            // The two item keys use the same InventoryDB type but separate instances, so hero and
            // dragon knight items never mix.
            AddTable("hero_item", _inventories[BagType.Hero].UpdateDatas, _inventories[BagType.Hero].RemoveDatas);
            AddTable("dragon_knight_item", _inventories[BagType.DragonKnight].UpdateDatas, _inventories[BagType.DragonKnight].RemoveDatas);
            AddTable("hero", DB_hero.UpdateDatas, DB_hero.RemoveDatas);
            AddTable("dragon", DB_Dragon.UpdateDatas, DB_Dragon.RemoveDatas);
            AddTable("stats", DB_Stats.UpdateDatas, DB_Stats.RemoveDatas);
            AddTable("alliance_hospital", DB_AllianceHospital.UpdateDatas, DB_AllianceHospital.RemoveDatas);
            AddTable("city", DB_City.UpdateDatas, DB_City.RemoveDatas);
            AddTable("city_map", DB_CityMap.UpdateDatas, DB_CityMap.RemoveDatas);
            AddTable("march", DB_March.UpdateDatas, DB_March.RemoveDatas);
            AddTable("dragon_knight", DB_DragonKnight.UpdateDatas, DB_DragonKnight.RemoveDatas);
            AddTable("market_place", DB_MarketPlace.UpdateDatas, DB_MarketPlace.RemoveDatas);
            // Both daily keys feed DailyActivesDB: activity rows go to UpdateDatas, and points
            // with opened chests go to UpdatePoint. Points have an empty remove callback, so a
            // remove reply under "daily_active_point" does nothing.
            AddTable("daily_active", DB_DailyActives.UpdateDatas, DB_DailyActives.RemoveDatas);
            AddTable("daily_active_point", DB_DailyActives.UpdatePoint, delegate { });
            AddTable("activity_seven_day", DB_ActivitySevenDay.UpdateDatas, DB_ActivitySevenDay.RemoveDatas);
            AddTable("activity_seven_day_quest", DB_ActivitySevenDayQuest.UpdateDatas, DB_ActivitySevenDayQuest.RemoveDatas);
        }

        public InventoryDB GetInventory(BagType type)
        {
            return _inventories[type];
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException on a repeated key, so each table key can be
        /// registered once, and giving both maps the same key keeps updaters and removers in step.
        /// </summary>
        private void AddTable(string key, Action<object, long> update, Action<object, long> remove)
        {
            _updaters.Add(key, update);
            _removers.Add(key, remove);
        }

        /// <summary>
        /// Initialized is set before dispatching, so it is true even if a callback throws.
        /// </summary>
        public void UpdateDatas(Hashtable datas, long updateTime)
        {
            Initialized = true;
            Dispatch(_updaters, datas, updateTime);
        }

        public void RemoveDatas(Hashtable datas, long updateTime)
        {
            Dispatch(_removers, datas, updateTime);
        }

        /// <summary>
        /// Walks the registered keys rather than the reply, so reply keys with no registered table
        /// are ignored and tables absent from the reply stay untouched. For example, a reply
        /// {"city": [...], "foo": 1} runs only the city callback.
        /// </summary>
        private void Dispatch(Dictionary<string, Action<object, long>> tables, Hashtable datas, long updateTime)
        {
            foreach (KeyValuePair<string, Action<object, long>> table in tables)
            {
                if (datas.ContainsKey(table.Key))
                {
                    // The value is handed over as a plain object; each table decides how to read
                    // it, and DataTable-based tables skip anything that is not an ArrayList.
                    table.Value(datas[table.Key], updateTime);
                }
            }
        }
    }
}
