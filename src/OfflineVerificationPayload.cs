/*
 * Singleton created on first access. Between Initialize and Dispose it listens on the
 * "suspect_check" port. Each message opens the popup that matches the current player's
 * verification record type, and nothing opens when the player has no record.
 */
using UnityEngine;
using DB;
using UI;


public class OfflineVerificationPayload
{
	static OfflineVerificationPayload _instance = null;
	public static OfflineVerificationPayload Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new OfflineVerificationPayload();
			}
			return _instance;
		}
	}

	public void Initialize()
	{
		MessageHub.inst.GetPortByAction("suspect_check").AddEvent(OnSuspectCheck);
	}

	public void Dispose()
	{
		MessageHub.inst.GetPortByAction("suspect_check").RemoveEvent(OnSuspectCheck);
	}

	public void ShowVerification()
	{
		var vData = DBManager.inst.DB_OfflineVerification.Get(PlayerData.inst.uid);
		if (vData != null)
		{
			// Type 1 opens the picture popup and type 2 the phone popup, and other types are only
			// logged. The picture popup's parameter holds no data, because the popup reads qid
			// from the database itself.
			switch (vData.type)
			{
				case 1:	//CODE
					{
						var vParam = new ImageVerificationPopup.Parameter();
						UIManager.inst.OpenPopup("ImageVerificationPopup", vParam);
					}
					break;
				case 2: //SMS
					{
						UIManager.inst.OpenPopup("PhoneVerificationPopup", null);
					}
					break;
				default:
					Debug.LogError(string.Format("Logic Error: Unsupported Verification Type: {0}", vData.type));
					break;
			}
		}
	}

	#region Event Handlers
	protected void OnSuspectCheck(object data)
	{
		ShowVerification();
	}
	#endregion
}
