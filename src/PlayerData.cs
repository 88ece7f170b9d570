/*
 * Holds the player's state as a singleton. Most properties are looked up again in the database on
 * every read, keyed by uid, cityId or the user data's alliance id, so they always show the current
 * database rows. Decode fills these keys from the login payload and starts the player's
 * subsystems; properties keyed by uid or cityId return stale or missing rows until it has run.
 */
using System.Collections;
using DB;

public class PlayerData
{
    private static PlayerData _inst;

    public long uid;
    public long cityId;
    public bool IsInPit
    {
        get { return userData.IsPit; }
    }
    public UserData userData = new UserData();
    public QuestManager QuestManager = new QuestManager();

    /// <summary>
    /// Queried on every access; no copy is kept here.
    /// </summary>
    public DragonData dragonData
    {
        get { return DBManager.inst.DB_Dragon.Get(uid); }
    }

    public DragonController dragonController;

    public DragonKnightData dragonKnightData
    {
        get { return DBManager.inst.DB_DragonKnight.GetDragonKnightData(uid); }
    }

    public CityManager CityData
    {
        get { return CityManager.inst; }
    }

    public long allianceId
    {
        get { return userData.allianceId; }
    }

    public AllianceData allianceData
    {
        get { return DBManager.inst.DB_Alliance.Get(allianceId); }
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

    /// <summary>
    /// Anything other than a Hashtable is ignored and earlier values are left in place. The uid and
    /// city id are read first, then the user data is decoded, and only after that is the quest
    /// manager initialised.
    /// </summary>
    public void Decode(object orgData)
    {
        Hashtable hashtable = orgData as Hashtable;
        if (hashtable == null)
        {
            return;
        }
        DatabaseTools.UpdateData(hashtable, "uid", ref uid);
        DatabaseTools.UpdateData(hashtable, "city_id", ref cityId);
        userData.Decode(hashtable);
        QuestManager.Init();
        NewTutorial.Instance.Decode(hashtable["tutorial"]);
        // Starts at Basic, so Basic stands unless UpdateData writes an "opening" value.
        long opening = (long)OpeningCinematicManager.ResolutionType.Basic;
        DatabaseTools.UpdateData(hashtable, "opening", ref opening);
        OpeningCinematicManager.Instance.Resolution = (OpeningCinematicManager.ResolutionType)opening;
        AccountManager.Instance.DecodeGift(hashtable["gift"]);
        // Every decode replaces the dragon controller with a new one and initialises it.
        dragonController = new DragonController(new DragonAPI());
        dragonController.Init();
    }

    public DB.CityData playerCityData
    {
        get
        {
            return DBManager.inst.DB_City.Get(cityId);
        }
    }
}
