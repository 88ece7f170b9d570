/// <summary>
/// A link as quests and events give it: the handler's class name and its content as JSON.
/// </summary>
public class LinkerPara
{
    public string classname;
    public string content;
}
