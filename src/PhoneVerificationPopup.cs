/*
 * Verifies the player by phone. The player enters a country code and number, asks the server to
 * send a code by SMS or voice, then types the code and submits it. Both actions first check the
 * joined "code number" string with a regex. The get-code button is locked for _cdTime seconds,
 * counted down by the Oscillator second event. Server replies arrive through two message ports,
 * and these are registered, together with the tick, in OnShow and removed in OnHide.
 */
using System.Collections;
using UnityEngine;
using UI;
using I2.Loc;
using DB;
using System.Text.RegularExpressions;

public class PhoneVerificationPopup : Popup
{
	/// protected members define
	[SerializeField]
	protected UIInput _inputCountryCode = null;

	[SerializeField]
	protected UIInput _inputPhoneNumber = null;

	[SerializeField]
	protected UIInput _inputVerificationCode = null;

	[SerializeField]
	GameObject _tipInputPhoneNumber = null;

	[SerializeField]
	GameObject _tipInputVerificationCode = null;

	[SerializeField]
	Animation _errorTipAnimation = null;

	[SerializeField]
	UILabel _labelGetCode = null;

	[SerializeField]
	UIButton _buttonGetCode = null;

	[SerializeField]
	UILabel _lablePhoneNumberError = null;

	[SerializeField]
	UILabel _labelCodeError = null;

	[SerializeField]
	UILabel _labelCodeOutOfTime = null;

	[SerializeField]
	UILabel _labelInputTip = null;

	/// <summary>
	/// Length in seconds of the lock on the get-code button.
	/// </summary>
	[SerializeField]
	int _cdTime										= 60;
	/// <summary>
	/// Set to _cdTime when a code is requested and lowered once on each second event.
	/// </summary>
	int _leftCdTime									= 0;


	/// protected methods define

	public override void OnShow(UIControler.UIParameter orgParam)
	{
		base.OnShow(orgParam);
		_inputCountryCode.value = GetDefaultCoutryCode();
		_errorTipAnimation.gameObject.SetActive(false);
		MessageHub.inst.GetPortByAction("suspect:checkOfflineAnswer").AddEvent(OnVerificationResponse);
		MessageHub.inst.GetPortByAction("suspect:sentCertCode").AddEvent(OnSendCertCodeResponse);
		_buttonGetCode.isEnabled = true;
		_labelGetCode.text = ScriptLocalization.Get("account_verification_get_code_name", true);
		_labelInputTip.gameObject.SetActive(false);
		Oscillator.Instance.secondEvent += OnSecondTick;
	}

	public override void OnHide(UIControler.UIParameter orgParam)
	{
		base.OnHide(orgParam);
		MessageHub.inst.GetPortByAction("suspect:checkOfflineAnswer").RemoveEvent(OnVerificationResponse);
		MessageHub.inst.GetPortByAction("suspect:sentCertCode").RemoveEvent(OnSendCertCodeResponse);
		Oscillator.Instance.secondEvent -= OnSecondTick;
	}

	protected void OnSecondTick(int delta)
	{
		// Starting from 0, the first tick brings the count to -1 and later ticks return here.
		// After a request with _cdTime 60, the label shows 59 after one tick, and the button comes
		// back after 60 ticks.
		if (_leftCdTime < 0)
		{
			return;
		}
		--_leftCdTime;
		_buttonGetCode.isEnabled = _leftCdTime <= 0;
		if (_leftCdTime <= 0)
		{
			_labelGetCode.text = ScriptLocalization.Get("account_verification_get_code_name", true);
		}
		else
		{
			_labelGetCode.text = string.Format("{0}", _leftCdTime);
		}
	}

	protected string GetDefaultCoutryCode()
	{
		var vData = DBManager.inst.DB_OfflineVerification.Get(PlayerData.inst.uid);
		if (vData != null)
		{
			return string.Format("+{0}", vData.csc);
		}
		// Falls back to "+86" when the player has no record.
		return "+86";
	}

	protected bool IsValidPhoneNumber(string phoneNumber)
	{
		// Accepts a first character of "+", comma or digit, then 1 to 5 digits, one whitespace,
		// then 1 to 14 digits. For example, "+1 12345" passes, while "+ 12345" fails.
		Regex rx = new Regex("^[\\+,0-9][\\d]{1,5}\\s[\\d]{1,14}$");
		return rx.IsMatch(phoneNumber);
	}

	protected bool IsValidVerificationCode(string code)
	{
		return !string.IsNullOrEmpty(code);
	}

	public void OnButtonGetVerificationCodeClicked()
	{
		// The joined string is used only for checking. The request sends the number and the
		// country code separately, with the "+" removed from the code.
		var fullPhoneNumber = string.Format("{0} {1}", _inputCountryCode.value, _inputPhoneNumber.value);
		if (!IsValidPhoneNumber(fullPhoneNumber))
		{
			PlayErrorTip(ErrorType.InvalidPhoneNumber);
			return;
		}
		// The lock starts when the request is sent, before any reply arrives.
		_leftCdTime = _cdTime;
		_buttonGetCode.isEnabled = false;

		Hashtable hashtable = new Hashtable();
		hashtable["tel"] = _inputPhoneNumber.value;
		hashtable["csc"] = _inputCountryCode.value.Replace("+", string.Empty);
		hashtable["uid"] = PlayerData.inst.uid;
		RequestManager.inst.SendRequest("suspect:sentCertCode", hashtable);

	}

	public void OnButtonVerificationClicked(int index)
	{
		var fullPhoneNumber = string.Format("{0} {1}", _inputCountryCode.value, _inputPhoneNumber.value);
		if (!IsValidPhoneNumber(fullPhoneNumber))
		{
			PlayErrorTip(ErrorType.InvalidPhoneNumber);
			return;
		}
		// The code is checked only for being non-empty.
		if(!IsValidVerificationCode(_inputVerificationCode.value))
		{
			PlayErrorTip(ErrorType.InvalidCode);
			return;
		}

		Hashtable hashtable = new Hashtable();
		hashtable["tel"] = _inputPhoneNumber.value;
		hashtable["code"] = _inputVerificationCode.value;
		RequestManager.inst.SendRequest("suspect:checkOfflineAnswer", hashtable);
	}

	public void OnInputChanged()
	{
		// Each placeholder tip is shown only while its field is empty.
		_tipInputPhoneNumber.SetActive(_inputPhoneNumber.value.Length <= 0);
		_tipInputVerificationCode.SetActive(_inputVerificationCode.value.Length <= 0);
	}

	protected void OnSendCertCodeResponse(object data)
	{
		string message = string.Empty;
		Hashtable hashtable = data as Hashtable;
		if (hashtable != null)
		{
			long status = 0;
			DatabaseTools.UpdateData(hashtable, "status", ref status);
			// Status 1 selects the SMS hint and 2 the voice hint. Any other status, or a payload
			// that is not a Hashtable, shows the label with empty text.
			switch (status)
			{
				case 1: //SMS 
					message = ScriptLocalization.Get("account_text_verification_code_input_name", true);
					break;
				case 2: //VOICE
					message = ScriptLocalization.Get("account_voice_verification_code_input_name", true);
					break;
				default:
					break;
			}
		}
		_labelInputTip.gameObject.SetActive(true);
		_labelInputTip.text = message;
	}

	protected void OnVerificationResponse(object data)
	{
		// The code field is cleared on every reply, whether it passes or fails.
		_inputVerificationCode.value = string.Empty;
		Hashtable hashtable = data as Hashtable;
		if (hashtable != null)
		{
			long status = 0;
			DatabaseTools.UpdateData(hashtable, "status", ref status);
			// Status 1 or 2 passes, -2 means the code expired, and any other status counts as a
			// wrong code.
			if (status == 1 || status == 2)//pass
			{
				UIManager.inst.toast.Show(ScriptLocalization.Get("toast_verification_success", true));
				UIManager.inst.ClosePopup(ID);
			}
			else if (status == -2)//out of time
			{
				PlayErrorTip(ErrorType.CodeOutOfTime);
			}
			else
			{
				PlayErrorTip(ErrorType.InvalidCode);
			}
		}
	}

	protected enum ErrorType
	{
		InvalidPhoneNumber,
		InvalidCode,
		CodeOutOfTime,
	}

	protected void PlayErrorTip(ErrorType errorType)
	{
		// All three error labels are hidden first, so only the one for this error ends up visible.
		_lablePhoneNumberError.gameObject.SetActive(false);
		_labelCodeError.gameObject.SetActive(false);
		_labelCodeOutOfTime.gameObject.SetActive(false);
		NGUITools.SetActive(_errorTipAnimation.gameObject, false);
		NGUITools.SetActive(_errorTipAnimation.gameObject, true);
		_errorTipAnimation.Play("VerificationTip");
		switch (errorType)
		{
			case ErrorType.InvalidPhoneNumber:
				_lablePhoneNumberError.gameObject.SetActive(true);
				break;
			case ErrorType.InvalidCode:
				_labelCodeError.gameObject.SetActive(true);
				break;
			case ErrorType.CodeOutOfTime:
				_labelCodeOutOfTime.gameObject.SetActive(true);
				break;
			// Falls back to the wrong-code label for any value outside the three listed.
			default:
				_labelCodeError.gameObject.SetActive(true);
				break;
		}

	}
}
