/// <summary>
/// Post building controller; all behaviour comes from BuildingControllerNew.
/// </summary>
public class BuildingControllerPost : BuildingControllerNew
{
}
