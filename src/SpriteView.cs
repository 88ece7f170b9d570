/// <summary>
/// Declares only a State enum, whose values are Loaded and Displayed.
/// </summary>
public class SpriteView
{
    public enum State
    {
        Loaded,
        Displayed
    }
}
