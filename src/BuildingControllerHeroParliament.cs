/// <summary>
/// Hero parliament building controller; all behaviour comes from BuildingControllerNew.
/// </summary>
public class BuildingControllerHeroParliament : BuildingControllerNew
{
}
