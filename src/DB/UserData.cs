using System.Collections;

namespace DB
{
    public class UserData : BaseData
    {
        public long uid;
        public string language = string.Empty;
        public long world_id;
        public string userName = string.Empty;
        public long CTime;

        public void Decode(object orgData)
        {
            Hashtable hashtable = orgData as Hashtable;
            if (hashtable == null)
            {
                return;
            }
            DatabaseTools.UpdateData(hashtable, "uid", ref uid);
            DatabaseTools.UpdateData(hashtable, "language", ref language);
            DatabaseTools.UpdateData(hashtable, "world_id", ref world_id);
            DatabaseTools.UpdateData(hashtable, "name", ref userName);
            DatabaseTools.UpdateData(hashtable, "ctime", ref CTime);
        }
    }
}
