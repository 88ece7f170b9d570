/*
 * Asks whether the alliance packages in the Parameter's id list are sent signed or anonymously.
 * Both buttons call AlliancePackageManager.RequestSend with the stored list, false for signed and
 * true for anonymous, and the manager's current Page. When the request succeeds, the callback
 * closes the popup and shows a success toast.
 */
using DB;
using UnityEngine;
using UI;

public class AlliancePackageConfirmPopup : Popup
{
	public UIButton ButtonSignatured;
	public UIButton ButtonAnonymous;
	private long[] _packageIDList;

	public override void OnShow(UIControler.UIParameter orgParam = null)
	{
		base.OnShow(orgParam);
		// The popup must be opened with this Parameter type; the id list is kept for both button
		// handlers.
		Parameter param = orgParam as Parameter;
		_packageIDList = param.PackageIDList;
		UIEventListener.Get(ButtonSignatured.gameObject).onClick = OnSignatured;
		UIEventListener.Get(ButtonAnonymous.gameObject).onClick = OnAnonymous;
	}
	public override void OnHide(UIControler.UIParameter orgParam = null)
	{
		base.OnHide(orgParam);
		// Removes the handlers bound in OnShow, so each show is paired with one hide.
		UIEventListener.Get(ButtonSignatured.gameObject).onClick = null;
		UIEventListener.Get(ButtonAnonymous.gameObject).onClick = null;
	}

	public void OnCloseBtnClicked()
	{
		UIManager.inst.ClosePopup(ID);
	}

	private void OnSignatured(GameObject go)
	{
		AlliancePackageManager.Instance.RequestSend(_packageIDList, false, AlliancePackageManager.Instance.Page, delegate()
		{
			UIManager.inst.ClosePopup(ID);
			UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_offer_success"));
		});
	}

	private void OnAnonymous(GameObject go)
	{
		AlliancePackageManager.Instance.RequestSend(_packageIDList, true, AlliancePackageManager.Instance.Page, delegate()
		{
			UIManager.inst.ClosePopup(ID);
			UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_offer_success"));
		});
	}

	public class Parameter : PopupParameter
	{
		public long[] PackageIDList;
	}
}
