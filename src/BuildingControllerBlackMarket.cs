/// <summary>
/// Black market building controller; all behaviour comes from BuildingControllerNew.
/// </summary>
public class BuildingControllerBlackMarket : BuildingControllerNew
{
}
