/// <summary>
/// Merlin tower building controller; all behaviour comes from BuildingControllerNew.
/// </summary>
public class BuildingControllerMerlinTower : BuildingControllerNew
{
}
