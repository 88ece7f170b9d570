/*
 * Renders one chest in the seven-day activity list. Init reads the chest data and shows its point
 * requirement. It then picks closed, open, or closed with an effect, based on the player's points
 * and claim state. A click opens the chest popup with the same data.
 */
using UI;
using UnityEngine;

public class ActivitySevenDayChestSlot : ComponentRenderBase
{
    private ActivitySevenDayChestData _chestData;
    [SerializeField] private UILabel _dotValue;
    [SerializeField] private GameObject _boxOpen;
    [SerializeField] private GameObject _boxClose;
    [SerializeField] private GameObject _fxGo;

    public override void Init()
    {
        base.Init();

        _chestData = data as ActivitySevenDayChestData;
        // Incomplete data leaves the slot's objects as they were.
        if (_chestData == null || _chestData.chestConfig == null || _chestData.activityInfo == null)
        {
            return;
        }

        _dotValue.text = string.Empty + _chestData.chestConfig.ActivityPointReq;

        long activityId = _chestData.activityInfo.activityId;
        long score = ActivitySevenDayPayload.Instance.GetMyPoints(activityId);
        if (score < _chestData.chestConfig.ActivityPointReq)
        {
            _boxClose.SetActive(true);
            _boxOpen.SetActive(false);
            _fxGo.SetActive(false);
        }
        else
        {
            // With enough points, an unclaimed chest shows the closed box with the effect, and a
            // claimed one shows the open box.
            bool claimed = ActivitySevenDayPayload.Instance.IsChestClaimed(activityId, _chestData.chestConfig.Sequence);
            _boxClose.SetActive(!claimed);
            _boxOpen.SetActive(claimed);
            _fxGo.SetActive(!claimed);
        }
    }

    public override void Dispose()
    {
        base.Dispose();
    }

    public void OnChestClick()
    {
        ActivitySevenDayChestPopup.Parameter param = new ActivitySevenDayChestPopup.Parameter();
        param.chestData = _chestData;
        // The Replace turns the literal into the path ActivitySevenDay/NewbieActivityChestPopup.
        UIManager.inst.OpenPopup("ActivySevenDay/NewbieActivityChestPopup".Replace("ActivySevenDay", "ActivitySevenDay"), param);
    }
}
