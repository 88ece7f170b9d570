/*
 * Shows a two-button dialog built entirely from its Parameter, optionally with a coin cost and a
 * time icon. It keeps that Parameter to decide what each click does.
 */
using System;
using UI;
using UnityEngine;

/// <summary>
/// Asks to confirm a gold spend. Yes runs its callback if the player has the gold, else the
/// not-enough-gold callback; either button closes the popup first.
/// </summary>
public class SuperDoubleButtonPopup : Popup
{
    public class Parameter : PopupParameter
    {
        public string title;
        public string content;
        public string yes;
        public string no;
        public bool showCoin;
        public bool showTime;
        public int coinCount;
        public Action yesCallback;
        public Action noCallback;
        public Action notEnoughGoldCallBack;
    }

    public UILabel title;
    public UILabel content;
    public UIButton yesButton;
    public UILabel yesLabel;
    public UIButton noButton;
    public UILabel noLabel;
    public GameObject coin;
    public UILabel coinLabel;
    public GameObject time;

    private Parameter _param;

    public override void OnShow(UIParameter orgParam = null)
    {
        base.OnShow(orgParam);
        // OnShow expects a Parameter, and the click handlers read this same stored object later.
        _param = orgParam as Parameter;
        title.text = _param.title;
        content.text = _param.content;
        yesLabel.text = _param.yes;
        noLabel.text = _param.no;
        coin.SetActive(_param.showCoin);
        // The count text is set even when the coin row is hidden.
        coinLabel.text = _param.coinCount.ToString();
        time.SetActive(_param.showTime);
    }

    public void OnYesClick()
    {
        // When showCoin is false the gold check is skipped. With coinCount 50 and 30 gold, the
        // not-enough-gold callback runs instead of yes.
        bool enough = !_param.showCoin || PlayerData.inst.userData.gold >= _param.coinCount;
        CloseWith(enough ? _param.yesCallback : _param.notEnoughGoldCallBack);
    }

    public void OnNoClick()
    {
        CloseWith(_param.noCallback);
    }

    private void CloseWith(Action callback)
    {
        UIManager.inst.ClosePopup(ID);
        // When the chosen outcome's callback is null, the popup only closes.
        if (callback != null)
        {
            callback();
        }
    }
}
