/// <summary>
/// Vault building controller; all behaviour comes from BuildingControllerNew.
/// </summary>
public class BuildingControllerVault : BuildingControllerNew
{
}
