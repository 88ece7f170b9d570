using System.Collections.Generic;

public class RewardsCollectionAnimator
{
    private static RewardsCollectionAnimator _instance;

    public List<ItemRewardInfo.Data> items = new List<ItemRewardInfo.Data>();

    public static RewardsCollectionAnimator Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new RewardsCollectionAnimator();
            }
            return _instance;
        }
    }

    public void Clear()
    {
        items.Clear();
    }

    public void CollectItems(bool showBlocker = true)
    {
    }
}
