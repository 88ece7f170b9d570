/*
 * Shows one alliance package as a list cell. SetData fills in the name, background, sender label
 * and icon, then calls Tick to draw the countdown. Tick hides the whole cell once the server time
 * reaches the package's Expire, and colours the remaining time red when it drops below the warning
 * threshold. A click opens the single-package popup in Claim or Send state with the package's
 * internal and package ids, unless the package has already expired.
 */
using DB;
using System;
using System.Linq;
using UnityEngine;
using UI;

public class AlliancePackageComponent : MonoBehaviour
{
	/// <summary>
	/// 30 * 60 = 1800, in the same units as Expire and ServerTimestamp; the countdown turns red
	/// once the remaining time drops below this.
	/// </summary>
	private const long WARNING_LEFT_TIME = 30 * 60;
	public UISprite SpriteBackground;
	public UITexture TexIcon;
	public UILabel LabelPackageName;
	public UILabel LabelPlayerName;
	public UILabel LabelLeftTime;
	public UIGrid Grid;

	public string PACKAGE_CLAIM_SPRITE = "alliance_store_flag";
	public string PACKAGE_SEND_SPRITE = "trading_store_flag";

	private AlliancePackageData _packageData;
	private void OnEnable()
	{
		// Bound while enabled and cleared in OnDisable, so an inactive cell keeps no click
		// handler.
		UIEventListener.Get(gameObject).onClick = OnComponentClick;
	}

	private void OnDisable()
	{
		UIEventListener.Get(gameObject).onClick = null;
	}

	public void SetData(AlliancePackageData packageData)
	{
		_packageData = packageData;
		LabelPackageName.text = _packageData.PackageInfo.LocName;
		// Claimable packages show who sent them, by name, as the mysterious commander or blank;
		// sendable packages hide the player label.
		if (packageData.IsClaim)
		{
			SpriteBackground.spriteName = PACKAGE_CLAIM_SPRITE;
			LabelPlayerName.gameObject.SetActive(true);
			if (_packageData.PackageType == AlliancePackageData.Type.Signatured)
			{
				LabelPlayerName.text = packageData.PlayerName;
			}
			else if (_packageData.PackageType == AlliancePackageData.Type.Anonymous)
			{
				LabelPlayerName.text = Utils.XLAT("iap_mysterious_commander");
			}
			else
			{
				LabelPlayerName.text = string.Empty;
			}
		}
		else
		{
			SpriteBackground.spriteName = PACKAGE_SEND_SPRITE;
			LabelPlayerName.gameObject.SetActive(false);
		}

		// Re-lays the grid after the player label may have been shown or hidden.
		Grid.Reposition();
		BuilderFactory.Instance.HandyBuild(TexIcon, "Texture/AlliancePackage/" + _packageData.PackageInfo.Icon, null);

		// Runs once at bind time so a fresh cell shows its time at once, or hides itself if the
		// package has already expired.
		Tick();
	}

	public void Tick()
	{
		// Clamped at 0. With Expire 5000 and server time 4000, left is 1000, which is below 1800,
		// so the text is red; with server time 5200, left is 0 and the cell is hidden.
		var left = Math.Max(_packageData.Expire - NetServerTime.inst.ServerTimestamp, 0);
		if (left<=0)
		{
			gameObject.SetActive(false);
			return;
		}
		LabelLeftTime.text = Utils.FormatTime(left, false, false, true);

		LabelLeftTime.color = left < WARNING_LEFT_TIME ? ColorConstant.Red : ColorConstant.Green;
	}

	private void OnComponentClick(GameObject go)
	{
		// Expiry is checked again here because Tick may not have run since the package ran out.
		if (_packageData.Expire <= NetServerTime.inst.ServerTimestamp)
			return;
		AlliancePackageSinglePopup.DisplayState state;
		if (_packageData.IsClaim)
		{
			state = AlliancePackageSinglePopup.DisplayState.Claim;
		}
		else
		{
			state = AlliancePackageSinglePopup.DisplayState.Send;
		}

		UIManager.inst.OpenPopup("AlliancePackage/AlliancePackageSinglePopup", new AlliancePackageSinglePopup.Parameter {State = state,PackageInternalID = _packageData.InternalID,PackageID = _packageData.PackageID});
	}
}
