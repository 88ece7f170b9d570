public class ItemRewardInfo
{
    public class Data
    {
        public string icon;
        public int count;
    }
}
