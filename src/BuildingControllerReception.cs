/// <summary>
/// Reception building controller; all behaviour comes from BuildingControllerNew.
/// </summary>
public class BuildingControllerReception : BuildingControllerNew
{
}
