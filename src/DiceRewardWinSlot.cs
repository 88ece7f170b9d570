/*
 * Renders one reward slot on the ten-roll ticket: an item icon with its count, or a score amount,
 * plus a multiplier label that starts blank. SetData stores the reward and redraws.
 * StartMultiWinAnim cycles the multiplier in a coroutine and shows the win effect, and
 * StopMultiWinAnim cuts the cycle short; both paths end on the reward's real multiple.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 奖券上单个slot的ui控制
/// </summary>
public class DiceRewardWinSlot : MonoBehaviour
{
    [SerializeField]
    private ItemIconRenderer _itemIconRenderer;
    [SerializeField]
    private UILabel _labelRewardCount;
    [SerializeField]
    private UILabel _labelRewardScore;
    [SerializeField]
    private UILabel _labelRewardMultiplier;
    [SerializeField]
    private GameObject _diceWinEffect;

    private DiceData.RewardData _rewardData;
    private const string MULTI_PREFIX = "x";
    private bool _winMultiAnimPlayed = false;
    /// <summary>
    /// Nothing in this class sets it back to false, so after a stop, any later StartMultiWinAnim
    /// skips the cycling and shows the real multiple after one frame.
    /// </summary>
    private bool _winMultiAnimForceStopped = false;

    public bool WinMultiAnimPlayed
    {
        get { return _winMultiAnimPlayed; }
    }

    public void SetData(DiceData.RewardData rewardData)
    {
        _rewardData = rewardData;
        UpdateUI();
    }

    /// <summary>
    /// 对应每一个奖励slot的翻倍动画
    /// </summary>
    public void StartMultiWinAnim()
    {
        _winMultiAnimPlayed = true;
        // Started by name so that StopMultiWinAnim can stop it with the string overload of
        // StopCoroutine.
        StartCoroutine("PlayMultiWinAnim");
        NGUITools.SetActive(_diceWinEffect, true);
    }

    public void StopMultiWinAnim()
    {
        _winMultiAnimForceStopped = true;
        StopCoroutine("PlayMultiWinAnim");
        if (_rewardData != null)
        {
            // Written here because the stopped coroutine never reaches its own final assignment.
            _labelRewardMultiplier.text = MULTI_PREFIX + _rewardData.Multiple;
        }
    }

    private IEnumerator PlayMultiWinAnim()
    {
        yield return null;
        float delay = 0;
        int i = 0;
        // With a 0.1 s step and a limit of 1, ten ticks run (the float sum passes 1 at the tenth),
        // showing x1 to x6 and then x1 to x4 before the real value.
        const int UPBOUND = 6;
        //乘数在 1 -> 6 之间循环显示，每0.1秒切换一次，持续约1秒
        while (delay <= 1 && !_winMultiAnimForceStopped)
        {
            _labelRewardMultiplier.text = MULTI_PREFIX + (++i);
            // After x6 is shown, i goes back to 0, so the next pre-increment shows x1 again.
            if (i == UPBOUND)
            {
                i = 0;
            }
            yield return new WaitForSeconds(0.1f);
            delay += 0.1f;
        }
        //最后面回归正常数值，因为播放时间有时并不精确，就直接设置正常数值
        if (_rewardData != null)
        {
            _labelRewardMultiplier.text = MULTI_PREFIX + _rewardData.Multiple;
        }
    }

    private void UpdateUI()
    {
        if (_rewardData == null)
        {
            return;
        }

        if (_rewardData.IsRewardScore)
        {
            _labelRewardScore.text = _rewardData.Amount.ToString();
        }
        else
        {
            if (_rewardData.ItemId > 0)
            {
                // An ItemId of 0 or less leaves the icon renderer as it was.
                _itemIconRenderer.SetData(_rewardData.ItemId);
            }

            _labelRewardCount.text = _rewardData.Amount.ToString();
            _labelRewardScore.text = string.Empty;
        }

        //一开始，这个label显示空白
        _labelRewardMultiplier.text = string.Empty;

        // The count label's parent group shows only for item rewards and the score label only for
        // score rewards, so exactly one of the two is visible.
        NGUITools.SetActive(_labelRewardCount.transform.parent.gameObject, !_rewardData.IsRewardScore);
        NGUITools.SetActive(_labelRewardScore.gameObject, _rewardData.IsRewardScore);
    }
}
