/// <summary>
/// Daily reward building controller; all behaviour comes from BuildingControllerNew.
/// </summary>
public class BuildingControllerDailyReward : BuildingControllerNew
{
}
