/// <summary>
/// Intermediate base between BuildingController and the per-building controllers above.
/// </summary>
public class BuildingControllerNew : BuildingController
{
}
