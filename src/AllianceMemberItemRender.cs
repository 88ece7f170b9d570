/*
 * Draws one alliance member row and defines the plain data classes used for alliance reward
 * distribution. FeedData stores the member data, plus the reward-not-ready flag when given, and
 * redraws the row. The title shows as "R" plus a value capped at 5, followed by the name and the
 * score, and then the colors are set. A row is greyed out when rewards are not ready, or when the
 * member was already given a reward, left the alliance or did not contribute. Otherwise it is
 * bright, with a highlighted name. Select toggles the selection marker, and OnClick passes the row
 * to OnClickedHandler when one is set.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class AllianceMemberItemRender : MonoBehaviour
{

    public UISprite bg;
    public UILabel memberTitle;
    public UILabel memberName;
    public UILabel memberScore;
    public GameObject selected;
    public Action<AllianceMemberItemRender> OnClickedHandler;

    private const uint BG_BRIGHT = 0xffffff;
    private const uint BG_GREY = 0x6E6E6E;
    private const uint NAME_BIRGHT = 0xffe79f;
    private const int MAX_TITLE = 5;
    /// <summary>
    /// Only the two-argument FeedData sets this. The one-argument overload keeps the earlier value,
    /// so a reused row stays grey until it is fed false again.
    /// </summary>
    private bool isRewardNotReady;

    private AllianceMemberItemData data;
    public AllianceMemberItemData Data
    {
        get{ return data;}
    }

    public void FeedData(AllianceMemberItemData data, bool isRewardNotReady) {
        this.isRewardNotReady = isRewardNotReady;
        this.FeedData(data);
    }

    public void FeedData(AllianceMemberItemData data)
    {
        this.data = data;
        this.UpdateUI();
    }

    void UpdateUI() {
        long _memberTitle = data.title;
        // Titles above 5 display as R5; for example, title 7 becomes "R5". Lower values, including
        // zero or negatives, are shown unchanged.
        if (_memberTitle > MAX_TITLE) {
            _memberTitle = MAX_TITLE;
        }
        memberTitle.text = "R"+_memberTitle;
        memberName.text = data.name;
        memberScore.text = data.score.ToString();

        GrayOutItem();
    }

    void GrayOutItem() {
        if (isRewardNotReady) {
            bg.color = Utils.GetColorFromHex(BG_GREY);
            memberTitle.color = Utils.GetColorFromHex(BG_GREY);
            memberName.color = Utils.GetColorFromHex(BG_GREY);
            memberScore.color = Utils.GetColorFromHex(BG_GREY);
        } else if(data.hasBeenDistributed || data.hasLeftAlliace || data.hasNotContributed) {
            bg.color = Utils.GetColorFromHex(BG_GREY);
            memberTitle.color = Utils.GetColorFromHex(BG_GREY);
            memberName.color = Utils.GetColorFromHex(BG_GREY);
            memberScore.color = Utils.GetColorFromHex(BG_GREY);
        } else {
            bg.color = Utils.GetColorFromHex(BG_BRIGHT);
            memberTitle.color = Utils.GetColorFromHex(BG_BRIGHT);
            memberName.color = Utils.GetColorFromHex(NAME_BIRGHT);
            memberScore.color = Utils.GetColorFromHex(BG_BRIGHT);
        }
    }

    public bool Select
    {
        set { NGUITools.SetActive(this.selected, value); }
    }

    public void OnClick()
    {
        if (this.OnClickedHandler != null)
        {
            this.OnClickedHandler(this);
        }
    }
}

public class AllianceRewardStruct
{
    public int item_id;
    public int index;
    public long uid;
}

public class AllianceRewardData
{
    public string rank;
    public List<AllianceRewardStruct> reward_list;
    public Dictionary<string, string> member_scores;
    public List<string> leave_users;
}

public class AllianceMemberItemData
{
    public long uid;
    public long title;
    public string name;
    public long score;
    public bool hasBeenDistributed;
    public bool hasLeftAlliace;
    public bool hasNotContributed;
}

public class AllianceRewardItemData
{
    public ItemStaticInfo itemInfo;
    public long uid;
    public int count;
    public int index;
    public int itemId;
    public bool leftAlliance;
}
