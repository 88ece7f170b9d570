/*
 * Popup showing one recommended alliance's name; the hide callback given to Show runs at most
 * once, on the next Hide.
 */
using System;
using UnityEngine;

public class AllianceRecommendTip : MonoBehaviour
{
    public UILabel mName;

    private Action _onHide;

    public void Show(AllianceSearchItemData item, Action onHide)
    {
        _onHide = onHide;
        mName.text = item.allianceName;
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
        if (_onHide != null)
        {
            // The callback is cleared before it runs, so a callback that calls Hide again does not
            // fire twice.
            Action onHide = _onHide;
            _onHide = null;
            onHide();
        }
    }
}
