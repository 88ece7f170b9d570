/// <summary>
/// Merlin trials building controller; all behaviour comes from BuildingControllerNew.
/// </summary>
public class BuildingControllerMerlinTrials : BuildingControllerNew
{
}
