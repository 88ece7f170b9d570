/*
 * Shows a server-supplied picture, lets the player pick one tile, and sends that tile's index as
 * the answer. OnShow wires the tile buttons and two message ports and then starts loading. OnHide
 * undoes the wiring. Each load runs in a single coroutine that can first ask the server for a new
 * question and then downloads questionId + ".jpg", retrying up to ten times. A status 1 reply
 * closes the popup, and any other reply reloads the picture and plays the error tip.
 */
using System.Collections;
using UnityEngine;
using UI;
using I2.Loc;
using DB;

public class ImageVerificationPopup : Popup
{
    /// protected members define
	[SerializeField]
	protected UITexture _verificationTexture		= null;

	[SerializeField]
    protected UIButton _buttonRefresh				= null;

	[SerializeField]
    protected UIButton _buttonVerification			= null;

	[SerializeField]
    protected GameObject _selectTag					= null;

	[SerializeField]
	protected Animation _errorTipAnimation			= null;

	[SerializeField]
	protected UIButton[] _allButtons				= null;

    /// private members define
	private bool _requesting                        = false;
	/// <summary>
	/// Set in OnShow. Its questionId reads the database on every access, so a load after a refresh
	/// uses the newest qid.
	/// </summary>
	private Parameter _parameter                    = null;

    /// protected members define
	protected int _selectIndex						= 0;

    /// protected methods define
	public override void OnShow(UIControler.UIParameter orgParam)
	{
		base.OnShow(orgParam);
		_parameter = orgParam as Parameter;
		_selectTag.SetActive(false);
		for (int i = 0; i < _allButtons.Length; ++i)
		{
			var j = i;
			// j copies i so that each closure keeps its own index. Capturing i instead would give
			// every handler the final loop value, for example 9 with nine buttons.
			_allButtons[i].onClick.Add(new EventDelegate(() => OnTileClicked(j)));
		}
		MessageHub.inst.GetPortByAction("suspect:checkOfflineAnswer").AddEvent(OnVerificationResponse);
		MessageHub.inst.GetPortByAction("suspect:refreshQuestion").AddEvent(OneRefreshVerificationCodeResponse);
		_errorTipAnimation.gameObject.SetActive(false);
		LoadVerificationCode();
	}

	public override void OnHide(UIControler.UIParameter orgParam)
	{
		base.OnHide(orgParam);
		for (int i = 0; i < _allButtons.Length; ++i)
		{
			// Clearing the handlers keeps the next OnShow from adding a second set on top of
			// these.
			_allButtons[i].onClick.Clear();
		}
		MessageHub.inst.GetPortByAction("suspect:checkOfflineAnswer").RemoveEvent(OnVerificationResponse);
		MessageHub.inst.GetPortByAction("suspect:refreshQuestion").RemoveEvent(OneRefreshVerificationCodeResponse);
	}

	protected void LoadVerificationCode(bool refresh = false)
	{
		// Stopping the running coroutine first ensures only one load writes to the texture and the
		// buttons.
		StopAllCoroutines();
		StartCoroutine(LoadVerificationCodeCoroutine(refresh));
	}

	protected IEnumerator LoadVerificationCodeCoroutine(bool refresh = false)
	{
		if (GameEngine.IsReady())
		{
			UIManager.inst.ShowSystemBlocker("FullScreenWait");
		}
		// The old picture is cleared and both buttons are disabled, so a stale picture cannot be
		// answered while the new one loads.
		_verificationTexture.mainTexture = null;
		_requesting = true;
		_buttonRefresh.isEnabled = false;
		_buttonVerification.isEnabled = false;
		_selectTag.SetActive(false);
		if (refresh)
		{
			bool alreadyRefreshed = false;
			// Either result ends the wait; after a failed refresh the current question's picture is
			// loaded again.
			RequestManager.inst.SendRequest("suspect:refreshQuestion", null, (bool result, object data) =>
			{
				alreadyRefreshed = true;
			});
			while (!alreadyRefreshed)
			{
				yield return null;
			}
		}
		// The URL is built after the refresh wait, so a qid changed by the refresh is used.
		string url = NetApi.inst.BuildVerificationImageUrl(_parameter.questionId + ".jpg");
		// Each failed download uses up one attempt. After ten failures the texture stays empty and
		// _requesting stays true, so tile clicks are ignored until a later load succeeds.
		int attemptsLeft = 10;
		if (GameEngine.IsReady())
		{
			UIManager.inst.ShowSystemBlocker("FullScreenWait");
		}
		while (attemptsLeft > 0)
		{
			WWW www = new WWW(url);
			yield return www;
			if (string.IsNullOrEmpty(www.error) && www.texture)
			{
				_requesting = false;
				_verificationTexture.mainTexture = www.texture;
				_buttonRefresh.isEnabled = true;
				// Verification stays disabled until OnTileClicked records a choice.
				_buttonVerification.isEnabled = false;
				break;
			}
			else
			{
				--attemptsLeft;
			}
		}
		// Refresh is enabled again even when every attempt failed, so the player can ask again.
		_buttonRefresh.isEnabled = true;
		if (GameEngine.IsReady())
		{
			UIManager.inst.HideSystemBlocker("FullScreenWait");
		}

	}

    /// <summary>
    /// Ignored while a load is running. Otherwise it moves the marker onto the tile, stores its
    /// index and allows submitting.
    /// </summary>
    public void OnTileClicked(int tileIndex)
    {
		if (_requesting)
		{
			return;
		}
        _selectTag.SetActive(true);
        _selectTag.transform.position = _allButtons[tileIndex].gameObject.transform.position;
		_selectIndex = tileIndex;
		_buttonVerification.isEnabled = true;
    }

    public void OnButtonRefreshClicked()
    {
		LoadVerificationCode(true);
    }


    /// <summary>
    /// Sends the last selected tile index as "code". The reply arrives through the
    /// checkOfflineAnswer port in OnVerificationResponse.
    /// </summary>
    public void OnButtonVerificationClicked(int index)
    {
		Hashtable hashtable = new Hashtable();
		hashtable["code"] = _selectIndex;
		RequestManager.inst.SendRequest("suspect:checkOfflineAnswer", hashtable);
    }

	/// <summary>
	/// A refreshQuestion message reloads without refresh, so it cannot trigger another refresh
	/// request.
	/// </summary>
	protected void OneRefreshVerificationCodeResponse(object data)
	{
		LoadVerificationCode();
	}

	protected void OnVerificationResponse(object data)
	{
		Hashtable hashtable = data as Hashtable;
		if (hashtable != null)
		{
			long status = 0;
			DatabaseTools.UpdateData(hashtable, "status", ref status);
			// A non-Hashtable payload does nothing. Any status other than 1 reloads the current
			// question's picture and shows the error tip.
			if (status == 1)//pass
			{
				UIManager.inst.toast.Show(ScriptLocalization.Get("account_verification_passed_description", true));
				UIManager.inst.ClosePopup(ID);
			}
			else
			{
				LoadVerificationCode();
				PlayErrorTip();
			}
		}
	}

	protected void PlayErrorTip()
	{
		_errorTipAnimation.gameObject.SetActive(true);
		_errorTipAnimation.Play("VerificationTip");
	}

    public class Parameter : PopupParameter
    {
		public string questionId
		{
			get
			{
				// Returns an empty string when the player has no record, which gives an image name
				// of just ".jpg".
				var vData = DBManager.inst.DB_OfflineVerification.Get(PlayerData.inst.uid);
				if (vData != null)
				{
					return vData.qid;
				}
				else
				{
					Debug.LogError("No Verfication Data Found.");
					return string.Empty;
				}
			}
		}
    }
}
