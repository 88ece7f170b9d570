/// <summary>
/// Item configuration row whose fields are filled through Config attributes that map column names
/// to fields. The derived properties are computed on every read rather than cached: LocName and
/// LocDescription pass the stored ids through Utils.XLAT, ImagePath puts the icon folder before the
/// image name, and Type parses the raw type string.
/// </summary>
public class ItemStaticInfo
{
    public long internalId;
    [Config(Name = "id")]
    public string ID;
    [Config(Name = "image")]
    public string Image;

    [Config(Name = "loc_name_id")]
    public string Loc_Name_Id;
    [Config(Name = "loc_description_id")]
    public string Loc_Description_Id;

    public string LocName
    {
        get { return Utils.XLAT(Loc_Name_Id); }
    }

    public string LocDescription
    {
        get { return Utils.XLAT(Loc_Description_Id); }
    }

    public string ImagePath
    {
        get { return "Texture/ItemIcons/" + Image; }
    }

    [Config(Name = "type")]
    public string type;
    [Config(Name = "quality")]
    public int Quality;
    [Config(Name = "param_1")]
    public string Param1;
    [Config(Name = "param_2")]
    public string Param2;
    [Config(Name = "param_3")]
    public string Param3;
    [Config(Name = "remain_time")]
    public long RemainTime;

    public ItemBag.ItemType Type
    {
        // Enum.Parse is case-sensitive and throws when the string is null or names no ItemType
        // member.
        get { return (ItemBag.ItemType)System.Enum.Parse(typeof(ItemBag.ItemType), type); }
    }
}
