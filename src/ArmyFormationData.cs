/// <summary>
/// How the units of one troop type stand and shoot in a march.
/// </summary>
public class ArmyFormationData
{
    public MarchViewControler.TroopViewType type;
    public March.MarchSystem.MissileType missileType;
    public float unitDefaultScale = 1f;
    public float unitAttackScale = 1f;
}
