/// <summary>
/// Parade ground building controller; all behaviour comes from BuildingControllerNew.
/// </summary>
public class BuildingControllerParadeGround : BuildingControllerNew
{
}
