public class BuildingControllerDragonLair : BuildingControllerNew
{
}
