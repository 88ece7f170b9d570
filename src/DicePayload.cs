/// <summary>
/// A lazily created shared holder for dice state: a scratch DiceData, the cost of ten plays, and
/// whether props suffice for ten plays.
/// </summary>
public class DicePayload
{
    private static DicePayload _instance;

    public DiceData TempDiceData = new DiceData();

    public long DiceTenCost;

    public bool HasEnoughProps2PlayTen;

    public static DicePayload Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new DicePayload();
            }
            return _instance;
        }
    }
}
