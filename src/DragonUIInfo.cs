/*
 * Shows a dragon's level and the time left until an end time, measured against server time.
 */
using UnityEngine;

public class DragonUIInfo : MonoBehaviour
{
    public UILabel dragonLevel;
    public UILabel phantomTime;

    public void SetDragonOwnerData(long marchId, long endTime)
    {
        // An endTime of zero or less blanks the label. Otherwise, an end of 1000 at server time
        // 940 formats 60.
        phantomTime.text = endTime > 0 ? Utils.FormatTime(endTime - NetServerTime.inst.ServerTimestamp) : string.Empty;
    }

    public void SetDragon(long dragonId, string action, int tendency, long level, long endTime)
    {
        dragonLevel.text = level.ToString();
    }
}
