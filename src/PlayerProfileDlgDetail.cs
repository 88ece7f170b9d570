using DB;
using UI;

/// <summary>
/// Another player's profile by uid: name, power and stronghold level from the user and city tables.
/// </summary>
public class PlayerProfileDlgDetail : Dialog
{
    public class Parameter : UIParameter
    {
        public long uid;
    }

    public UILabel mName;
    public UILabel mPower;
    public UILabel mLevel;

    public override void OnShow(UIParameter orgParam)
    {
        base.OnShow(orgParam);
        long uid = (orgParam as Parameter).uid;
        UserData user = DBManager.inst.DB_User.Get(uid);
        CityData city = DBManager.inst.DB_City.GetByUid(uid);
        mName.text = user.userName;
        mPower.text = user.power.ToString();
        mLevel.text = city.level.ToString();
    }
}
