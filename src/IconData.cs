/// <summary>
/// What an Icon shows: an image and its texts; Data is the item it stands for.
/// </summary>
public class IconData
{
    public string image;
    public string[] contents;
    public object Data;

    public IconData(string image, params string[] contents)
    {
        this.image = image;
        this.contents = contents;
    }
}
