/*
 * Represents one row of the block list dialog: SetDetails stores the member id and fills the
 * labels and portrait, and each button passes that id to its subscribed action.
 */
using System;
using UnityEngine;

public class AllianceBlockUnblockItem : MonoBehaviour
{
	public Action<long> onBlockBtnPressed;
	public Action<long> onUnblockBtnPressed;

	public UILabel mName;
	public UILabel mPower;
	public UILabel mLevel;
    public UITexture mPortrait;
	public UIButton mBlockBtn;
	public UIButton mUnblockBtn;

	/// <summary>
	/// Stays -1 until SetDetails runs, so a press before then passes -1.
	/// </summary>
	long m_MemberID = -1;

	public void SetDetails(long memberID, string name, long portrait, long power, long level, string customIconUrl, long lordTitleId)
	{
		m_MemberID = memberID;
        mName.text = name;
        mPower.text = power.ToString();
        mLevel.text = level.ToString();
        // The portrait path ends with the number, so portrait 3 loads player_portrait_icon_3 from
        // the hero portrait folder.
        CustomIconLoader.Instance.requestCustomIcon(mPortrait, "Texture/Hero/Portrait_Icon/player_portrait_icon_" + portrait.ToString(), customIconUrl);
        LordTitlePayload.Instance.ApplyUserAvator(mPortrait, lordTitleId, 1);
    }

	public void OnBlockBtnPressed()
	{
		if (onBlockBtnPressed != null)
			onBlockBtnPressed(m_MemberID);
	}

	public void OnUnblockBtnPressed()
	{
		if (onUnblockBtnPressed != null)
			onUnblockBtnPressed(m_MemberID);
	}
}
