public class BuildingControllerDragonKnightCave : BuildingControllerNew
{
}
