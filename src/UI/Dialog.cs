using UnityEngine;

namespace UI
{
	/// <summary>
	/// Dialog, it is a Panel controled by UIManager. 
	/// It has back, close button default. also has builder
	/// </summary>
	public abstract class Dialog : UIControler
	{
		/// <summary>
		/// Key used to register the builder on open and unregister it on close.
		/// </summary>
		[HideInInspector]
		public string dialogType;

		/// <summary>
		/// UIManager connected panel, which must have back and close button
		/// </summary>
		[SerializeField]
		public UIManagerPanel uiManagerPanel;
		
		/// <summary>
		/// Panel Type
		/// </summary>
		public class DialogParameter:UIParameter
		{
			
		}

		/// <summary>
		/// panel use to conected UIManagerPanel button
		/// </summary>
		[System.Serializable]
		public class UIManagerPanel
		{
			public UIButton BT_Back;
			public UIButton BT_Close;
			
		}

		/// <summary>
		/// Sets the buttons. Biding close button and back button actual uses
		/// </summary>
		/// <param name="showBack">If set to <c>true</c> show back.</param>
		public void SetButtons(bool showBack = true)
		{
			// Handlers are added only when the button has none, so repeated shows do not stack
			// duplicates.
			if (uiManagerPanel.BT_Back != null)
			{
				uiManagerPanel.BT_Back.gameObject.SetActive(showBack);

				if (uiManagerPanel.BT_Back.onClick.Count == 0)
					uiManagerPanel.BT_Back.onClick.Add(new EventDelegate(OnBackButtonPress));
			}

			if (uiManagerPanel.BT_Close != null)
			{
				if (uiManagerPanel.BT_Close.onClick.Count == 0)
					uiManagerPanel.BT_Close.onClick.Add(new EventDelegate(OnCloseButtonPress));
			}
		}

		/// <summary>
		/// Open the specified orgParam. Use registered builder type, so when dialog is close , destroy dialog it self.
		/// </summary>
		/// <param name="orgParam">Org parameter.</param>
		protected override void _Open(UIParameter orgParam)
		{
			// Registered before the base open and unregistered before the base close.
			BuilderFactory.Instance.Register(dialogType, BuilderFactory.UIType.dialog);
			base._Open(orgParam);
		}

		/// <summary>
		/// Close the specified orgParam. Unregister builder. 
		/// </summary>
		/// <param name="orgParam">Org parameter.</param>
		protected override void _Close(UIParameter orgParam)
		{
			BuilderFactory.Instance.Unregister(dialogType, BuilderFactory.UIType.dialog);
			base._Close(orgParam);
		}

		/// <summary>
		/// Called by UIManager when it is loaded.
		/// </summary>
		/// <param name="orgParam">Org parameter.</param>
		public override void OnShow(UIParameter orgParam)
		{
			base.OnShow(orgParam);
			// Back is shown only when another dialog lies beneath this one.
			SetButtons(UIManager.inst.dialogStackCount > 1);
		}

		/// <summary>
		/// Callback method when back button is pressed
		/// </summary>
		public virtual void OnBackButtonPress()
		{
			// The subclass hook runs before navigating back.
			OnBackHandler();
			UIManager.inst.BackToPreDlg();
		}

		/// <summary>
		/// Callback method when close button is pressed
		/// </summary>
		public virtual void OnCloseButtonPress()
		{
			UIManager.inst.CloseDlg();
		}
		protected virtual void OnBackHandler(){}

		/// <summary>
		/// Raises the back key press event. Back button event is detected always, dialog is a common dialog can use OnCloseButtonPress(),
		/// back only animation need or handle hide some thing use OnBackButtonPress(). Or just Execute close or back button event.
		/// </summary>
		public void OnBackKeyPress()
		{
		    // Goes through the button's onClick, so any extra handlers on it run too; without a
		    // back button it navigates directly.
		    if (uiManagerPanel.BT_Back != null)
				EventDelegate.Execute(uiManagerPanel.BT_Back.onClick);
            else
                UIManager.inst.BackToPreDlg();
		}

		/// <summary>
		/// Raises the close key press event. Back button event is detected always, dialog is a common dialog can use OnCloseButtonPress(),
		/// back only animation need or handle hide some thing use OnBackButtonPress(). Or just Execute close or back button event.
		/// </summary>
		public void OnCloseKeyPress()
		{
			if (uiManagerPanel.BT_Close != null)
				EventDelegate.Execute(uiManagerPanel.BT_Close.onClick);
            else
            UIManager.inst.CloseDlg();
        }
	}
}
