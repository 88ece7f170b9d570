/// <summary>
/// Empty marker interface for component data types; it declares no members.
/// </summary>
public interface IComponentData
{
}
