public class BuildingControllerDragonKnight : BuildingControllerNew
{
}
