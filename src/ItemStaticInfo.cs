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
}
