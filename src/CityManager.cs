public class CityManager
{
    private static CityManager _inst;

    public Coordinate Location;

    public static CityManager inst
    {
        get
        {
            if (_inst == null)
            {
                _inst = new CityManager();
            }
            return _inst;
        }
    }
}
