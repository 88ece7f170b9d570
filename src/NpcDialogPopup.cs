/*
 * Plays a queued NPC conversation. On open it loads dialog data into the NpcDialogProxy singleton
 * from dialog ids or localization keys, starts two looping arrow animations, and shows the first
 * line. Each click pulls the next line and shows it on the left or right renderer. When the queue
 * is empty the popup closes, and OnClose marks the plot id and invokes the caller's close handler.
 */
using UnityEngine;
using System.Collections.Generic;
using UI;

public class NpcDialogPopup : Popup{


	public class Parameter : Popup.PopupParameter
	{
		public string plotMainId;
		public bool isUsedInDragonKnight;
		public List<long> dialogIds;
		public List<string> npcDialogs;
		public System.Action onCloseHandler;
	}

	private Parameter _param;
	/// <summary>
	/// Keys are direction values from NpcDialogData: 1 maps to the left renderer and -1 to the
	/// right.
	/// </summary>
	private Dictionary<long , NpcDialogItemRenderer> _contents = new Dictionary<long, NpcDialogItemRenderer>();
	public NpcDialogItemRenderer left;
	public NpcDialogItemRenderer right;
	public GameObject arrow;
	public GameObject arrowLeft;

	private void UpdateUI()
	{
		iTween.MoveTo (arrow, Utils.Hash ("easeType", iTween.EaseType.linear, 
			"loopType", "loop", "time", 1f, "y", -141.6f, "islocal", true));
		iTween.MoveTo (arrowLeft, Utils.Hash ("easeType", iTween.EaseType.linear, 
			"loopType", "loop", "time", 1f, "y", -249f, "islocal", true));
		NextDialog();
	}

	public void OnClickHandler()
	{
		NextDialog();
	}

	private void NextDialog()
	{
		NpcDialogProxy.NpcDialogData data = NpcDialogProxy.Instance.Next();
		if(data != null)
		{
			var enumerator = _contents.GetEnumerator();
			while(enumerator.MoveNext())
			{
				// Only the renderer whose key matches the line's direction is filled and shown and
				// the other is hidden; a direction other than 1 or -1 hides both.
				if(enumerator.Current.Key == data.direction)
				{
					enumerator.Current.Value.SetData(data);
					enumerator.Current.Value.gameObject.SetActive(true);
				}else
				{
					enumerator.Current.Value.gameObject.SetActive(false);
				}
			}
		}else
		{
			UIManager.inst.ClosePopup(ID);
		}
	}

	public override void OnOpen(UIControler.UIParameter orgParam = null)
	{
		base.OnOpen(orgParam);
		_param = orgParam as Parameter;
		_contents.Add(1, left);
		_contents.Add(-1 , right);
		if(_param.dialogIds != null)
		{
			NpcDialogProxy.Instance.Setup(_param.dialogIds, _param.isUsedInDragonKnight);
		}	
		if(_param.npcDialogs != null)
		{
			NpcDialogProxy.Instance.Setup(_param.npcDialogs);
		}
		UpdateUI();
       
	}

	private void InvokeCloseHandler()
	{
		// Marks the plot as seen by storing 1 under its id through SetIntByUid and saving, before
		// notifying the caller.
		if(!string.IsNullOrEmpty(_param.plotMainId))
		{
			PlayerPrefsEx.SetIntByUid(_param.plotMainId, 1);
			PlayerPrefsEx.Save();
		}

		if(_param != null && _param.onCloseHandler != null)
		{
			_param.onCloseHandler.Invoke();
			_param = null;
		}
	}

	public override void OnClose(UIControler.UIParameter orgParam = null)
	{
		base.OnClose(orgParam);
		InvokeCloseHandler();
	}
}
