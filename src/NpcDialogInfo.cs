/// <summary>
/// NPC dialog configuration row filled through Config attributes. LocalName and LocalDialogue
/// translate the stored keys through Utils.XLAT on every read.
/// </summary>
public class NpcDialogInfo
{
    public long internalId;
    [Config(Name = "name")]
    public string Name;
    [Config(Name = "image")]
    public string Image;
    [Config(Name = "prefab")]
    public string Pefab;
    [Config(Name = "dialogue")]
    public string Dialogue;
    [Config(Name = "npc_position")]
    public string NpcPosition;

    public string LocalName
    {
        get { return Utils.XLAT(Name); }
    }

    public string LocalDialogue
    {
        get { return Utils.XLAT(Dialogue); }
    }
}
