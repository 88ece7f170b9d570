/// <summary>
/// Bag kinds: hero bag and dragon knight bag.
/// </summary>
public enum BagType
{
    Hero,
    DragonKnight
}
