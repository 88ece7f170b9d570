public enum ActiveRecommendationType
{
    None,
    Alliance
}
