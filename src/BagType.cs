public enum BagType
{
    Hero
}
