/*
 * Drives one tab button in the helper tab strip. SetData stores the type, the index and the tab
 * count, picks end or middle artwork, then applies the selected state. Selecting a tab shows its
 * selected sprite and raises OnSlotClicked with its type. This happens on a click, or when SetData
 * is called with picked true. OnSlotClick first deselects every slot under the same parent, itself
 * included.
 */
using UnityEngine;
using System;

public class TutorialHelperTabSlot : MonoBehaviour 
{
    [SerializeField]
    UILabel _labelUnselect;
    [SerializeField]
    UILabel _labelSelect;
    [SerializeField]
    UISprite _spriteUnselect;
    [SerializeField]
    UISprite _spriteSelect;

    AssistantTypeInfo _typeInfo;
    int _index;
    int _totalTabCount;
    /// <summary>
    /// Raised with this slot's type each time it is set to picked, including from SetData. A
    /// listener must therefore subscribe before SetData to see the initial pick.
    /// </summary>
    public System.Action<AssistantTypeInfo> OnSlotClicked;

    public void SetData(AssistantTypeInfo typeInfo, int index, bool picked = false)
    {
        _typeInfo = typeInfo;
        _index = index;
        // The tab count comes from the config list so UpdateUI can tell whether this slot is the
        // last one.
        _totalTabCount = ConfigManager.inst.DB_AssistantType.GetInfoList().Count;
        UpdateUI();
        UpdateTabStatus(picked);
    }        

    public void OnSlotClick()
    {
        var tabSlots = this.transform.parent.GetComponentsInChildren<TutorialHelperTabSlot>();
        if (tabSlots != null)
        {
            for (int i = 0; i < tabSlots.Length; i++)
            {
                tabSlots[i].UpdateTabStatus(false);
            }
        }
        UpdateTabStatus(true);
    }

    public void UpdateTabStatus(bool picked)
    {
        NGUITools.SetActive(_spriteSelect.gameObject, picked);
        if (picked)
        {
            if (OnSlotClicked != null)
                OnSlotClicked(_typeInfo);
        }
    }

    void UpdateUI()
    {
        if (_typeInfo == null)
            return;

        _labelUnselect.text = _labelSelect.text = _typeInfo.LocName;
        // The first and last tabs share the end-cap art, mirrored on the first. With three tabs,
        // index 0 is flipped, index 1 uses the middle art and index 2 is unflipped. A single tab
        // hits only this first branch.
        if (_index == 0)
        {
            _spriteUnselect.spriteName = "tab_tutorial_helper_1_off";
            _spriteSelect.spriteName = "tab_tutorial_helper_1_on";
            _spriteUnselect.flip = UIBasicSprite.Flip.Horizontally;
            _spriteSelect.flip = UIBasicSprite.Flip.Horizontally;
        }
        else if (_index == _totalTabCount - 1)
        {
            _spriteUnselect.spriteName = "tab_tutorial_helper_1_off";
            _spriteSelect.spriteName = "tab_tutorial_helper_1_on";
            _spriteUnselect.flip = UIBasicSprite.Flip.Nothing;
            _spriteSelect.flip = UIBasicSprite.Flip.Nothing;
        }
        else
        {
            _spriteUnselect.spriteName = "tab_tutorial_helper_2_off";
            _spriteSelect.spriteName = "tab_tutorial_helper_2_on";
            _spriteUnselect.flip = UIBasicSprite.Flip.Nothing;
            _spriteSelect.flip = UIBasicSprite.Flip.Nothing;
        }
    }

}
