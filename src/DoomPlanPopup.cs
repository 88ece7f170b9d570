/*
 * Shows the doom plan board: fragment items found under container, a progress bar and text, the
 * chest, and a button that either combines or sends the player to collect chips. On show, it
 * collects and hides the items, redraws from DoomPlanPayload and subscribes to its events; on
 * hide, it unsubscribes. When a merge changes the status, every fragment slides to the centre, and
 * after the last one finishes, the combine effect appears and the view redraws. Closing disposes
 * the items and, when the popup was opened with autoOpen, continues to NPC dialogs or the group
 * quest.
 */
using System;
using System.Collections.Generic;
using UI;
using UnityEngine;

public class DoomPlanPopup : Popup
{
    public class Parameter : Popup.PopupParameter
    {
        public List<long> dialos;
        public bool autoOpen = true;
    }

    public UILabel title;

    public GameObject container;

    public GameObject mapContainer;

    public UISlider progress;

    public UILabel progressContent;

    public GameObject combineEffect;

    public UIButton combineButton;

    public UILabel buttonLabel;

    public GameObject chestClose;

    public GameObject chestOpen;

    private long _finishedCount = 0;

    private List<DoomPlanItem> _list = new List<DoomPlanItem>();

    private Parameter _parameter = null;

    public override void OnOpen(UIControler.UIParameter orgParam)
    {
        base.OnOpen(orgParam);
        // Null when the popup is opened with another parameter type; the close and combine paths
        // then act as with autoOpen false.
        _parameter = orgParam as Parameter;
    }

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        FindItems();
        UpdateUI();
        AddEventHandler();
    }

    private void AddEventHandler()
    {
        DoomPlanPayload.Instance.OnDataUpdate += OnDataChange;
        DoomPlanPayload.Instance.OnDoomPlanStatusDataChanged += OnDoomPlanStatusDataChanged;
    }

    private void OnDataChange()
    {
        UpdateUI();
    }

    private void HideChestEffect()
    {
        var animator = chestClose.GetComponent<Animator>();
        if (animator != null)
        {
            animator.enabled = false;
        }
        var fx = Utils.FindChild(chestClose, "FX");
        if (fx != null)
        {
            Utils.SetActive(fx, false);
        }
    }

    public void OnMapClick()
    {
        OnCloseHandler();

        LPTile tile = new LPTile();
        var point = WonderUtils.GetWonderLocation();
        tile.x = point.X;
        tile.k = PlayerData.inst.CityData.Location.K;
        // The target tile is the wonder's X and Y on the K of the player's city location; the tile
        // goes out as JSON nested inside the link's JSON.
        tile.y = point.Y;

        LinkerPara para = new LinkerPara();
        para.classname = "LPTile";
        para.content = Utils.Object2Json(tile);
        LinkerHub.Instance.Distribute(Utils.Object2Json(para));
    }

    void OnDoomPlanStatusDataChanged()
    {
        // Reset so that OnItemFinish counts only this round of moves.
        _finishedCount = 0;
        for (int i = 0; i < _list.Count; i++)
        {
            _list[i].OnFinishAction = OnItemFinish;
            _list[i].StartMove();
        }
    }

    private void OnItemFinish()
    {
        _finishedCount ++;
        // With ten fragments, the tenth completion shows the effect and redraws once.
        if (_finishedCount == _list.Count)
        {
            if (combineEffect != null)
            {
                Utils.SetActive(combineEffect.gameObject, true);
            }
            UpdateUI();
        }
    }

    public void OnCloseHandler()
    {
        UIManager.inst.ClosePopup(ID);
    }

    private void RemoveEventHandler()
    {
        DoomPlanPayload.Instance.OnDataUpdate -= OnDataChange;
        DoomPlanPayload.Instance.OnDoomPlanStatusDataChanged -= OnDoomPlanStatusDataChanged;
    }

    private void FindItems()
    {
        if (container != null)
        {
            _list.Clear();
            var childCount = container.transform.childCount;
            for (int i = 0; i < childCount; i ++)
            {
                // Children are looked up by name, Fragment_1 to Fragment_N, where N is the child
                // count, so _list follows the name numbers, not sibling order.
                var fragment = Utils.FindChild(container, "Fragment_" + (i + 1));
                var item = fragment.GetComponent<DoomPlanItem>();
                if (item != null)
                {
                    _list.Add(item);
                }
            }
            // Everything starts hidden; UpdateUI then shows only the fragments within the current
            // progress.
            HideAllItems();
        }
    }

    private void UpdateUI()
    {
        CheckView();
        long currentProgress = DoomPlanPayload.Instance.GetCurrentProgress();
        // Progress 3 shows items 0, 1 and 2; progress beyond the item count is ignored.
        for (int i = 0; i < currentProgress ; i ++)
        {
            if (i < _list.Count)
            {
                Utils.SetActive(_list[i].gameObject, true);
                if (DoomPlanPayload.Instance.GetAnimationFlag(i) == false)
                {
                    // Plays the intro once per index, since UpdateUI on the item sets the payload
                    // flag that is checked here.
                    _list[i].UpdateUI(i);
                }
            }
        }

        Utils.SetActive(chestClose, DoomPlanPayload.Instance.GetCurrentStatus() != DoomPlanPayload.DoomPlanData.CLAIM);
        Utils.SetActive(chestOpen, DoomPlanPayload.Instance.GetCurrentStatus() == DoomPlanPayload.DoomPlanData.CLAIM);
        // The combine button shows only while uncombined, and the chest is open only once claimed.
        Utils.SetActive(combineButton.gameObject, DoomPlanPayload.Instance.GetCurrentStatus() == DoomPlanPayload.DoomPlanData.UN_COMBINE);
        
        // When combining is not possible, the label asks for more chips; OnCombine then closes the
        // popup instead of merging.
        if (!DoomPlanPayload.Instance.CanCombine())
        {
            buttonLabel.text = Utils.XLAT("id_uppercase_get_chips");
        }
        else
        {
            buttonLabel.text = Utils.XLAT("id_uppercase_one_click_synthesize");
        }

        progress.value = DoomPlanPayload.Instance.GetProgressValue();
        progressContent.text = DoomPlanPayload.Instance.GetProgressContent();
    }

    void CheckView()
    {
        var status = DoomPlanPayload.Instance.GetCurrentStatus();
        if (status == DoomPlanPayload.DoomPlanData.UN_COMBINE)
        {
            Utils.SetActive(mapContainer, false);
            Utils.SetActive(container, true);
            // The closed chest's animator and FX child are turned off only in the uncombined view.
            HideChestEffect();
        }
        else
        {
            Utils.SetActive(mapContainer, true);
            Utils.SetActive(container, false);
        }
    }

    public void OnCombine()
    {
        if (DoomPlanPayload.Instance.CanCombine())
        {
            DoomPlanPayload.Instance.CombineMap();
        } else
        {
            if (_parameter != null && _parameter.autoOpen)
            {
                // With autoOpen, the follow-up happens in OnClose, so only the close is needed
                // here.
                OnCloseHandler();
            }
            else
            {
                OnCloseHandler();
                UIManager.inst.OpenPopup("GroupQuest/GroupQuestPopupV2", null);
            }
        }
    }

    public void OnShowRewards()
    {
        DoomPlanPayload.Instance.ShowRewards();
    }

    private void HideAllItems()
    {
        for (int i = 0 ; i < _list.Count; i ++)
        {
            Utils.SetActive(_list[i].gameObject, false);
        }
    }

    public override void OnHide(UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);
        RemoveEventHandler();
    }

    public override void OnClose(UIControler.UIParameter orgParam)
    {
        base.OnClose(orgParam);
        for (int i = 0; i < _list.Count; i++)
        {
            // Drops pending finish callbacks, so a move that finishes after close does not redraw
            // this popup.
            _list[i].Dispose();
        }
        _list.Clear();
        if (_parameter != null && _parameter.autoOpen)
        {
            if (_parameter.dialos != null && _parameter.dialos.Count > 0)
            {
                PlayerData.inst.QuestManager.OpenNpcDialog(_parameter.dialos, PlayerData.inst.QuestManager.OpenGroupQuest);
            } else
            {
                PlayerData.inst.QuestManager.OpenGroupQuest();
            }
        }
    }
}
