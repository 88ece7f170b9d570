/// <summary>
/// Empty marker interface for tutorials; it declares no members.
/// </summary>
public interface ITutorial
{
}
