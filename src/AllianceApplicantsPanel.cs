/*
 * Shows one applicant's name, power, city level and portrait, looked up by uid from the user and
 * city tables. It sends the accept or deny decision for that uid, and onAccept and onDeny let the
 * owner react once the reply arrives.
 */
using System;
using UnityEngine;
using DB;
using UI;


public class AllianceApplicantsPanel : MonoBehaviour
{
	public UITexture mIcon;
	public UILabel mName;
	public UILabel mPower;
	public UILabel mLevel;

    public Action onAccept;
    public Action onDeny;

	DB.AllianceInvitedApplyData m_Candidate;
	DB.UserData m_UserData;
	DB.CityData m_CityData;

    public void SetDetails(DB.AllianceInvitedApplyData candidate)
    {
		m_Candidate = candidate;

		m_UserData = DBManager.inst.DB_User.Get(candidate.uid);
		m_CityData = DBManager.inst.DB_City.GetByUid(candidate.uid);

		mName.text = m_UserData.userName;
		mPower.text = m_UserData.power.ToString();
		mLevel.text = m_CityData.level.ToString();
		CustomIconLoader.Instance.requestCustomIcon(mIcon, m_UserData.PortraitIconPath, m_UserData.Icon);
        LordTitlePayload.Instance.ApplyUserAvator(mIcon, m_UserData.LordTitle, 1);
    }

	public void OnAcceptBtnPressed()
	{
		AllianceManager.Instance.AcceptOrDenyApplication(PlayerData.inst.allianceId, m_Candidate.uid, true, OnAccept);
	}

    void OnAccept(bool ret, object data)
    {
        // Runs on any reply without checking ret, so the owner is notified even when the request
        // failed.
        if (onAccept != null)
            onAccept.Invoke();
    }

	public void OnDenyBtnPressed()
	{
        AllianceManager.Instance.AcceptOrDenyApplication(PlayerData.inst.allianceId, m_Candidate.uid, false, OnDeny);
	}

    public void OnProfileBtnPressed()
    {
        // Opens the applicant's profile dialog by uid.
        UIManager.inst.OpenDlg("PlayerProfile/PlayerProfileDlgDetail",
            new PlayerProfileDlgDetail.Parameter()
            {
                uid = m_Candidate.uid,
            },
            true,
            true,
            true);
    }

    void OnDeny(bool ret, object data)
    {
        if (onDeny != null)
            onDeny.Invoke();
    }
}
