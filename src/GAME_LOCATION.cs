public enum GAME_LOCATION
{
    CITY,
    LOADING
}
