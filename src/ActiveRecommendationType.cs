/// <summary>
/// Recommendation kinds; AllianceManager always reports Alliance, the only member.
/// </summary>
public enum ActiveRecommendationType
{
    Alliance
}
