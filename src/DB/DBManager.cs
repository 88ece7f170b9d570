using System;
using System.Collections;
using System.Collections.Generic;

namespace DB
{
    public class DBManager
    {
        private static DBManager _inst;

        private Dictionary<string, Action<object, long>> _updaters = new Dictionary<string, Action<object, long>>();
        private Dictionary<string, Action<object, long>> _removers = new Dictionary<string, Action<object, long>>();

        public readonly OfflineVerificationDB DB_OfflineVerification = new OfflineVerificationDB();
        public readonly HeroDB DB_hero = new HeroDB();
        public readonly DragonDB DB_Dragon = new DragonDB();
        public readonly StatsDB DB_Stats = new StatsDB();
        public readonly AllianceHospitalDB DB_AllianceHospital = new AllianceHospitalDB();
        public readonly CityDB DB_City = new CityDB();
        public readonly CityMapDB DB_CityMap = new CityMapDB();
        public readonly MarchDB DB_March = new MarchDB();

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

        private DBManager()
        {
            AddTable(OfflineVerificationData.Params.KEY, DB_OfflineVerification.UpdateDatas, DB_OfflineVerification.RemoveDatas);
            AddTable("hero", DB_hero.UpdateDatas, DB_hero.RemoveDatas);
            AddTable("dragon", DB_Dragon.UpdateDatas, DB_Dragon.RemoveDatas);
            AddTable("stats", DB_Stats.UpdateDatas, DB_Stats.RemoveDatas);
            AddTable("alliance_hospital", DB_AllianceHospital.UpdateDatas, DB_AllianceHospital.RemoveDatas);
            AddTable("city", DB_City.UpdateDatas, DB_City.RemoveDatas);
            AddTable("city_map", DB_CityMap.UpdateDatas, DB_CityMap.RemoveDatas);
            AddTable("march", DB_March.UpdateDatas, DB_March.RemoveDatas);
            AddTable("job", JobManager.Instance.UpdateDatas, JobManager.Instance.RemoveDatas);
        }

        private void AddTable(string key, Action<object, long> update, Action<object, long> remove)
        {
            _updaters.Add(key, update);
            _removers.Add(key, remove);
        }

        public void UpdateDatas(Hashtable datas, long updateTime)
        {
            Dispatch(_updaters, datas, updateTime);
        }

        public void RemoveDatas(Hashtable datas, long updateTime)
        {
            Dispatch(_removers, datas, updateTime);
        }

        private void Dispatch(Dictionary<string, Action<object, long>> tables, Hashtable datas, long updateTime)
        {
            foreach (DictionaryEntry entry in datas)
            {
                Action<object, long> table;
                if (tables.TryGetValue(entry.Key.ToString(), out table))
                {
                    table(entry.Value, updateTime);
                }
            }
        }
    }
}
