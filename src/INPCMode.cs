/// <summary>
/// An NPC mode that is seeded from a string of content.
/// </summary>
public interface INPCMode
{
    void SeedData(string content);
}
