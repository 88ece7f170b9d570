public class IconData
{
    public string image;

    public string desc;

    public string count;

    public object Data;

    public IconData(string image, string desc, string count)
    {
        this.image = image;
        this.desc = desc;
        this.count = count;
    }
}
