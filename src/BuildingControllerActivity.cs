/// <summary>
/// Activity building controller; all behaviour comes from BuildingControllerNew.
/// </summary>
public class BuildingControllerActivity : BuildingControllerNew
{
}
