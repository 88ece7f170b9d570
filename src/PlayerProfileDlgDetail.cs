using UI;

public class PlayerProfileDlgDetail : Dialog
{
    public class Parameter : UIParameter
    {
        public long uid;
    }
}
