/*
 * Builds the reward icons from the reward's sorted pairs and switches among three mutually
 * exclusive state objects, with the glow effect following the finished state. OnClick decides only
 * by whether finished is active, so the state must be set through ShowLock, ShowFinish or
 * ShowClaim.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A chest on a score bar: locked below its target, claimable once reached, then claimed. A tap on
/// a claimable chest hands its index and reward index to onClaimHandler; a tap on any other shows or
/// hides its rewards.
/// </summary>
public class NormalChestItem : MonoBehaviour
{
    public UILabel target;
    public GameObject locked;
    public GameObject finished;
    public GameObject claimed;
    public GameObject effect;
    public GameObject manifest;
    public UILabel manifestTitle;
    public IconGroup rewards;
    public Action<int, int> onClaimHandler;
    public Action<bool> onShowManifestHandler;
    public string Title;
    public int Index;
    public int RewardIndex;

    public void SetData(Reward reward)
    {
        List<IconData> datas = new List<IconData>();
        foreach (Reward.RewardsValuePair pair in reward.GetRewardsBySort())
        {
            // Every reward id must exist in the item table, because item is dereferenced without a
            // null check.
            ItemStaticInfo item = ConfigManager.inst.DB_Items.GetItem(pair.internalID);
            // The label shows the reward amount, and Data keeps the internal id for later lookups.
            datas.Add(new IconData(item.ImagePath, pair.value.ToString()) { Data = pair.internalID });
        }
        rewards.CreateIcon(datas);
    }

    public void SetTarget(long score)
    {
        target.text = score.ToString();
    }

    public void ShowLock()
    {
        Show(locked);
    }

    public void ShowFinish()
    {
        Show(finished);
    }

    public void ShowClaim()
    {
        Show(claimed);
    }

    private void Show(GameObject state)
    {
        // Exactly one of the three state objects is active after this call.
        Utils.SetActive(locked, state == locked);
        Utils.SetActive(finished, state == finished);
        Utils.SetActive(claimed, state == claimed);
        // The effect is on only in the finished state, e.g. ShowClaim turns it off.
        Utils.SetActive(effect, state == finished);
    }

    public void HideEffect()
    {
        Utils.SetActive(effect, false);
    }

    public void ResetEffect()
    {
        // Puts the effect back after HideEffect, on only if the chest is still claimable.
        Utils.SetActive(effect, finished.activeSelf);
    }

    public void OnClick()
    {
        // A claimable chest with no handler ignores the tap, because the else branch needs
        // finished to be inactive.
        if (finished.activeSelf && onClaimHandler != null)
        {
            onClaimHandler(Index, RewardIndex);
        }
        else if (!finished.activeSelf)
        {
            manifestTitle.text = Title;
            // Each tap toggles the reward list, and the handler is told the new visibility.
            manifest.SetActive(!manifest.activeSelf);
            if (onShowManifestHandler != null)
            {
                onShowManifestHandler(manifest.activeSelf);
            }
        }
    }

    public void Dispose()
    {
        // Dropping the handlers stops later taps from reaching the owner.
        onClaimHandler = null;
        onShowManifestHandler = null;
    }
}
