using System.Collections;
using UnityEngine;

public class VaultFunHelper
{
    private const float FLY_TIME = 0.5f;

    private static VaultFunHelper _instance;

    public static VaultFunHelper Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new VaultFunHelper();
            }
            return _instance;
        }
    }

    /// <summary>
    /// The coins fly to the gold counter and are gone when they get there.
    /// </summary>
    public IEnumerator ShowCoinCollectEffect(GameObject coins, Transform target)
    {
        iTween.MoveTo(coins, iTween.Hash("position", target.position, "time", FLY_TIME, "easetype", iTween.EaseType.easeOutCubic, "islocal", false));
        yield return new WaitForSeconds(FLY_TIME);
        coins.transform.parent = null;
        Object.Destroy(coins);
    }
}
