// Stand-in for the HockeyApp crash reporter's custom log header: it only holds the value set on it.
public static class HockeyAppCustomLogHeader
{
    public static string LoadingState;
}
