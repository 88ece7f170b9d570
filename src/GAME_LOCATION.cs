/// <summary>
/// Where the game currently is: city, kingdom or loading.
/// </summary>
public enum GAME_LOCATION
{
    CITY,
    KINGDOM,
    LOADING
}
