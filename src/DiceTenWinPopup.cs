/*
 * Shows the result of a ten-dice play. Each of the ten reward entries from the Parameter becomes a
 * DiceRewardWinSlot under one of the reward nodes, and the animator plays the win state. The
 * nodes' resting x positions are recorded first. After 0.5 s, a coroutine polls every frame and
 * starts a slot's multiplier animation when the slot's parent is back at that x. The landing
 * animation's callback resets the animator and settles every multiplier. Hiding restores the cost
 * label colour, returns the slots to the pool and fires onTenWinFinished.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Random = UnityEngine.Random;
using UI;

public class DiceTenWinPopup : Popup
{
    public class Parameter : Popup.PopupParameter
    {
        public List<DiceData.RewardData> rewardDataList;
        public Action onTenWinFinished;
        public Action onPlayTenDice;
    }

    [SerializeField]
    private GameObject _itemPrefab;
    [SerializeField]
    private Transform[] _iconRewardWinNodes;
    [SerializeField]
    private Animator _diceWinAnimator;
    [SerializeField]
    private UIButton _diceTenBtn;
    [SerializeField]
    private UILabel _diceTenLabel;
    [SerializeField]
    private UITexture _diceTenTexture;

    private List<DiceData.RewardData> _rewardDataList;
    private Action _onTenWinFinished;
    private Action _onPlayTenDice;

    /// <summary>
    /// UpdateUI builds nothing unless the list holds exactly this many rewards; it is also the
    /// number of multiplier starts that ends CheckSingleRewardStatus.
    /// </summary>
    private const int TOTAL_REWARD_COUNT = 10;
    private bool _isPopupHide = false;

    /// <summary>
    /// Resting local x of each reward node, indexed like _iconRewardWinNodes and like the keys of
    /// _itemDict.
    /// </summary>
    private List<float> _rewardNodeTransformsX = new List<float>();
    private Dictionary<int, DiceRewardWinSlot> _itemDict = new Dictionary<int, DiceRewardWinSlot>();
    private GameObjectPool _itemPool = new GameObjectPool();
    private Color _dicePlayCostTextColor;

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);

        Parameter parameter = orgParam as Parameter;
        if (parameter != null)
        {
            _rewardDataList = parameter.rewardDataList;
            _onTenWinFinished = parameter.onTenWinFinished;
            _onPlayTenDice = parameter.onPlayTenDice;
        }

        // Captured on every show, before UpdateUI can turn the label red.
        _dicePlayCostTextColor = _diceTenLabel.color;

        _isPopupHide = false;
        UpdateUI();
    }

    public override void OnHide(UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);

        _isPopupHide = true;
        // The designed colour goes back on the label, so the next show does not capture red.
        _diceTenLabel.color = _dicePlayCostTextColor;
        ClearData();
        // Fires on every hide, after the slots have gone back to the pool.
        ExecuteTenWinFinished();
    }

    #region private methods

    private void StopMultiWinAnim()
    {
        foreach (var item in _itemDict)
        {
            // Slots not yet started are stopped too. CheckSingleRewardStatus still starts them
            // later, so their effect turns on and their label settles on the real multiple after
            // one frame.
            item.Value.StopMultiWinAnim();
        }
    }

    /// <summary>
    /// 检查每一个奖励节点的x坐标是否已到达定义的坐标，若是则开始播放翻倍动画
    /// </summary>
    private IEnumerator CheckSingleRewardStatus()
    {
        yield return null;

        if (_rewardNodeTransformsX != null)
        {
            int playTenCount = 0;
            // Each slot is counted once, because WinMultiAnimPlayed turns true on start; the
            // position check is exact float equality with the recorded x.
            while (playTenCount < TOTAL_REWARD_COUNT)
            {
                yield return null;
                foreach (var item in _itemDict)
                {
                    if (!item.Value.WinMultiAnimPlayed)
                    {
                        if (item.Value.transform.parent.localPosition.x == _rewardNodeTransformsX[item.Key])
                        {
                            item.Value.StartMultiWinAnim();
                            playTenCount ++;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// UI界面初始化的时候进行
    /// </summary>
    private void UpdateUI()
    {
        if (_rewardDataList == null || _rewardDataList.Count != TOTAL_REWARD_COUNT)
        {
            return;
        }

        if (_rewardNodeTransformsX != null)
        {
            _rewardNodeTransformsX.Clear();
            // Recorded before the animator is played, so these are the positions the nodes hold
            // when the popup opens.
            for (int i = 0; i < _iconRewardWinNodes.Length; i++)
            {
                _rewardNodeTransformsX.Add(_iconRewardWinNodes[i].localPosition.x);
            }
        }

        MarksmanPayload.Instance.FeedMarksmanTexture(_diceTenTexture, DicePayload.Instance.TempDiceData.PropsImagePath);
        _diceTenLabel.text = DicePayload.Instance.DiceTenCost.ToString();
        // Red marks that the player lacks the props for another ten-roll.
        _diceTenLabel.color = DicePayload.Instance.HasEnoughProps2PlayTen ? _dicePlayCostTextColor : Color.red;

        for (int i = 0; i < _iconRewardWinNodes.Length; i++)
        {
            if (i < _rewardDataList.Count)
            {
                DiceRewardWinSlot slot = CreateItemRenderer(_rewardDataList[i], _iconRewardWinNodes[i]);
                // Relies on ClearData having emptied the dictionary at the last hide, since Add
                // throws on a repeated key.
                _itemDict.Add(i, slot);
            }
        }

        ShowRewardAnimation();

        // The coroutine is not started if the popup was hidden during the wait.
        Utils.ExecuteInSecs(0.5f, () =>
        {
            if (!_isPopupHide)
            {
                StartCoroutine(CheckSingleRewardStatus());
            }
        });
    }

    private void ShowRewardAnimation()
    {
        _diceWinAnimator.Play("dice_ten_win");
    }

    private void ClearData()
    {
        foreach (var item in _itemDict)
        {
            GameObject element = item.Value.gameObject;
            element.SetActive(false);
            _itemPool.Release(element);
        }

        _itemDict.Clear();
        _itemPool.Clear();
    }

    private DiceRewardWinSlot CreateItemRenderer(DiceData.RewardData rewardData, Transform parent)
    {
        // The pool is re-initialised with each slot's own node as parent before AddChild.
        _itemPool.Initialize(_itemPrefab, parent.gameObject);
        GameObject item = _itemPool.AddChild(parent.gameObject);
        item.SetActive(true);
        DiceRewardWinSlot slot = item.GetComponent<DiceRewardWinSlot>();
        slot.SetData(rewardData);

        return slot;
    }

    private void ExecuteTenWinFinished()
    {
        if (_onTenWinFinished != null)
        {
            _onTenWinFinished();
        }
    }
    #endregion

    #region Properties

    public override string Type
    {
        get { return "Dice/DiceTenWinPopup"; }
    }
    #endregion

    #region UI events

    /// <summary>
    /// 关闭按钮
    /// </summary>
    public void OnCloseBtnPressed()
    {
        UIManager.inst.ClosePopup(ID);
    }

    /// <summary>
    /// 领取奖励按钮
    /// </summary>
    public void OnOkayBtnPressed()
    {
        OnCloseBtnPressed();
    }

    /// <summary>
    /// 播放奖券落地动画后，重置动画并且设置翻倍效果
    /// </summary>
    public void OnRewardAnimSlammed()
    {
        _diceWinAnimator.Play("dice_ten_win_reset");
        StopMultiWinAnim();
    }

    public void OnPlayTenPressed()
    {
        if (_onPlayTenDice != null)
        {
            // The popup is closed before the callback runs; with no callback, the button does
            // nothing.
            OnCloseBtnPressed();
            _onPlayTenDice();
        }
    }
    #endregion
}
