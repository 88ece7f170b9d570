/// <summary>
/// What the dragon knight screens flag for attention: a free gear slot with gear to put in it,
/// enough material to enhance, talent points to distribute.
/// </summary>
public class DragonKnightSystem
{
    private static DragonKnightSystem _instance;

    public bool HasSlotCanBeEquiped;
    public bool HasEnoughMaterialToEnhance;

    public static DragonKnightSystem Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new DragonKnightSystem();
            }
            return _instance;
        }
    }

    public bool HasEnoughtTalentPointToDistribute
    {
        get
        {
            DragonKnightData data = PlayerData.inst.dragonKnightData;
            return data != null && data.TalentPoint > 0;
        }
    }
}
