using System.Collections;
using DB;

public class PlayerData
{
    private static PlayerData _inst;

    public long uid;
    public UserData userData = new UserData();

    public long allianceId
    {
        get { return userData.allianceId; }
    }

    public AllianceData allianceData
    {
        get { return DBManager.inst.DB_Alliance.Get(allianceId); }
    }

    public CityManager CityData
    {
        get { return CityManager.inst; }
    }

    public static PlayerData inst
    {
        get
        {
            if (_inst == null)
            {
                _inst = new PlayerData();
            }
            return _inst;
        }
    }

    public void Decode(object orgData)
    {
        Hashtable hashtable = orgData as Hashtable;
        if (hashtable == null)
        {
            return;
        }
        DatabaseTools.UpdateData(hashtable, "uid", ref uid);
        userData.Decode(hashtable);
    }
}
