/// <summary>
/// Holds the asset path from which DragonView loads the dragon model.
/// </summary>
public class DragonViewData
{
    public string path;
}
