/// <summary>
/// Temple data holding only its owner's uid, as a long.
/// </summary>
public class AllianceTempleData
{
    public long AcOwnerUid;
}
