/*
 * Flies a coin object to a target in a straight line over flyTime seconds, then destroys it; one
 * shared instance holds the flight time.
 */
using System.Collections;
using UnityEngine;

public class VaultFunHelper
{
    private static VaultFunHelper _instance;

    public float flyTime = 1f;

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

    public IEnumerator ShowCoinCollectEffect(GameObject coin, Transform target)
    {
        iTween.MoveTo(coin, iTween.Hash("position", target.position, "time", flyTime, "easetype", iTween.EaseType.linear));
        // Waiting flyTime lets the tween finish before the coin is destroyed.
        yield return new WaitForSeconds(flyTime);
        Object.Destroy(coin);
    }
}
