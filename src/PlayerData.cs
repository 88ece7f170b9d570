using System.Collections;
using DB;

public class PlayerData
{
    private static PlayerData _inst;

    public long uid;
    public long cityId;
    public long allianceId;
    public bool IsInPit;
    public AllianceData allianceData;
    public UserData userData = new UserData();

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
        DatabaseTools.UpdateData(hashtable, "city_id", ref cityId);
        DatabaseTools.UpdateData(hashtable, "alliance_id", ref allianceId);
        userData.Decode(hashtable);
        NewTutorial.Instance.Decode(hashtable["tutorial"]);
        AccountManager.Instance.DecodeGift(hashtable["gift"]);
    }

    public DB.CityData playerCityData
    {
        get
        {
            return DBManager.inst.DB_City.Get(cityId);
        }
    }

    public DragonData dragonData
    {
        get
        {
            return DBManager.inst.DB_Dragon.Get(uid);
        }
    }

    public CityManager CityData
    {
        get
        {
            return CityManager.inst;
        }
    }
}
