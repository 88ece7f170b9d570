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
        public readonly MarchDB DB_March = new MarchDB();
        public readonly RallyDB DB_Rally = new RallyDB();
        public readonly AllianceDB DB_Alliance = new AllianceDB();
        public readonly UserDB DB_User = new UserDB();
        public readonly WonderDB DB_Wonder = new WonderDB();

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
            AddTable("march", DB_March.UpdateDatas, DB_March.RemoveDatas);
            AddTable("rally", DB_Rally.UpdateDatas, DB_Rally.RemoveDatas);
            AddTable("alliance", DB_Alliance.UpdateDatas, DB_Alliance.RemoveDatas);
            AddTable("user", DB_User.UpdateDatas, DB_User.RemoveDatas);
            AddTable("wonder", DB_Wonder.UpdateDatas, DB_Wonder.RemoveDatas);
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
