/*
 * Full-screen system blocker with four layouts chosen by Parameter.type: error, confirmation,
 * confirmation with icon, and a two-button choice. Parameter.displayType is a bit mask whose bits
 * mean different fields in each layout. OnShow activates only the container for the type, then
 * fills each field or stores each callback only when its bit is set. Setting type resets
 * displayType to that layout's default, so a custom mask has to be assigned after type. Every
 * button handler hides the blocker through UIManager before running its stored callback.
 */
using UnityEngine;
using UI;

	/// <summary>
	/// Common blocker control.
	/// 
	/// Where to use it: This control is for the use of big block toast. for example: network error, network status is weak or blocking something need to be done befor the game continued.
	/// 
	/// How to use it: 
	///		1. Use following way to show this blocker.
	///		
	///		UIManager.inst.ShowSystemBlocker("CommonBlocker", new CommonBlocker.Parameter());
	///
	/// </summary>
	public class CommonBlocker : SystemBlocker
	{
		/// <summary>
		/// These are inspector-assigned references to every label, sprite, button and container
		/// that OnShow drives.
		/// </summary>
		[SerializeField]
		private Panel panel;

		#region Panel change type
		/// <summary>
		/// Panel Type
		/// "title" available for all
		/// </summary>
		public enum CommonBlockerType
		{
			error = 0,																	// Just a warring panel
			confirmation = 1,															// Just a warring panel with comfirmation button
			iconConfirmation = 2,														// Same as confirmation but use a icon instead of two grey line
            choice = 3                                                                  // left right selection
		}

		/// <summary>
		/// Panel change type
		/// </summary>
		public struct PanelChangeType
		{
			// default change type
			public const int title = 1;

			// error Panel
			public const int errorWarningIcon = 2;
			public const int errorWarningTitle = 4;
			public const int errorWarningDescription = 8;

			// CommonBlock
			public const int confirmationDescription = 2;
			/// <summary>
			/// The values repeat across layouts. Bit 2 means the error icon, the confirmation
			/// description, the icon-confirmation icon or the choice icon, depending on type; only
			/// bit 1, title, means the same in all layouts.
			/// </summary>
			public const int confirmationButton = 4;
			public const int confirmationButtonText = 8;

			// CommonBlockWithIcon
			public const int iconConfirmationIcon = 2;
			public const int iconConfirmationDescription = 4;
			public const int iconConfirmationButton = 8;
			public const int iconConfirmationButtonText = 16;

            // ChoiceBlock
            public const int ChoiceIcon = 2;
            public const int ChoiceDescription = 4;
            public const int ChoiceWarning = 8;
            public const int ChoiceLeftButton = 16;
            public const int ChoiceLeftButtonText = 32;
            public const int ChoiceRightButton = 64;
            public const int ChoiceRightButtonText = 128;

			// default value
			public const string defaultTitle_Error = "Error";
			/// <summary>
			/// Each of these is the header text of its layout whenever the title bit is clear.
			/// </summary>
			public const string defaultTitle_Confirmation = "Confirmation";
			public const string defaultTitle_IconConfirmation = "Confirmation";
            public const string defaultTitle_Choice = "Confirmation";
        }
		#endregion
		

		public class Parameter : SystemBlockerParameter
		{
			private CommonBlockerType _type;
			/// <summary>
			/// This is the single bit 128. As a mask it shares that bit only with
			/// ChoiceRightButtonText, and _type reads as error (0) until type is set.
			/// </summary>
			public const int DEFUALT_DISPLAY_TYPE_ALL_DISPLAY = 128;
			/// <summary>
			/// The default masks work out to: error 2|4 = 6, confirmation 2|4 = 6, icon
			/// confirmation 2|4|8 = 14, and choice 2|4|16|64 = 86. None of them sets the title bit,
			/// any button-text bit, the choice warning bit or the error description bit.
			/// </summary>
			public const int DEFUALT_ERROR_WARNING_TYPE = PanelChangeType.errorWarningIcon | PanelChangeType.errorWarningTitle;
			public const int DEFUALT_CONFIRMATION = PanelChangeType.confirmationDescription | PanelChangeType.confirmationButton;
			public const int DEFUALT_CONFIRMATION_ICON = PanelChangeType.iconConfirmationDescription | PanelChangeType.iconConfirmationButton |PanelChangeType.iconConfirmationIcon;
            public const int DEFUALT_CHOICE = PanelChangeType.ChoiceIcon | PanelChangeType.ChoiceDescription | PanelChangeType.ChoiceLeftButton | PanelChangeType.ChoiceRightButton;
	
			// change data, use bit change.
			public string title;
			public string iconName;

			#region error Panel
			// Warning Panel
			public string errorTitleText;
			public string descriptionText;
			#endregion
			#region CommonBlock
			// CommonBlock
			public string warningText;
			public System.Action buttonEvent;
			#endregion
			#region CommonBlockWithIcon
			// CommonBlockWithIcon is same as CommonBlock
			#endregion
            #region ChoiceBlock
            // ChoiceBlock
            public System.Action leftButtonEvent;
            public System.Action rightButtonEvent;
            #endregion


            public string buttonEventText;
            public string leftButtonEventText;
            public string rightButtonEventText;

			// default change type
			public int displayType = DEFUALT_DISPLAY_TYPE_ALL_DISPLAY;																// box type

			public bool hideCloseButton;
			public System.Action closeButtonCallbackEvent;

			public CommonBlockerType type
			{
				get
				{
					return _type;
				}

				// Every assignment to type overwrites displayType. In an object initializer
				// members are assigned in written order, so a displayType written after type wins.
				set
				{
					_type = value;

					switch (value)
					{
						case CommonBlockerType.error:
							displayType = DEFUALT_ERROR_WARNING_TYPE;
							break;

						case CommonBlockerType.confirmation:
							displayType = DEFUALT_CONFIRMATION;
							break;

						case CommonBlockerType.iconConfirmation:
							displayType = DEFUALT_CONFIRMATION_ICON;
							break;

                        case CommonBlockerType.choice:
                            displayType = DEFUALT_CHOICE;
                            break;
					}
				}
			}
		}

		#region button events, note: this will be dirrctly initialized when open control.
		/// <summary>
		/// These callbacks are kept across shows. OnShow replaces each one only when its button bit
		/// is set, so a clear bit leaves the earlier callback in place.
		/// </summary>
		System.Action onButtonClick;
        System.Action onLeftButtonClick;
        System.Action onRightButtonClick;
		System.Action onCloseButtonClick;
		#endregion

		#region UI button events

        /// <summary>
        /// Raises the close click event. This is for close button.
        /// </summary>
        public void OnCloseClick()
		{
			// The blocker is hidden first and the callback runs afterwards; a null callback only
			// hides the blocker.
			UIManager.inst.HideSystemBlocker("CommonBlocker");
			if (onCloseButtonClick != null)
				onCloseButtonClick();
		}

        /// <summary>
        /// Raises the button click event. For normal use
        /// </summary>
        public void OnButtonClick()
		{
			UIManager.inst.HideSystemBlocker("CommonBlocker");
			if (onButtonClick != null)
				onButtonClick();
		}

        /// <summary>
        /// Left and right button click.
        /// </summary>
        public void OnLeftButtonClick()
        {
            UIManager.inst.HideSystemBlocker("CommonBlocker");
            if (onLeftButtonClick != null)
                onLeftButtonClick();
        }
        public void OnRightButtonClick()
        {
            UIManager.inst.HideSystemBlocker("CommonBlocker");
            if (onRightButtonClick != null)
                onRightButtonClick();
        }

        #endregion

        public override void OnShow(UIControler.UIParameter orgParam)
		{
			base.OnShow(orgParam);

			Parameter p = orgParam as Parameter;

			// Without a Parameter, nothing changes beyond the base show.
			if (p == null)
				return;

			// Close button
			panel.BT_Close.gameObject.SetActive(!p.hideCloseButton);
			// This callback is overwritten on every show, even with null.
			onCloseButtonClick = p.closeButtonCallbackEvent;


			// Switch UI
			panel.ErrorWarningContainer.gameObject.SetActive(p.type == CommonBlockerType.error);
			panel.ConfirmationContainer.gameObject.SetActive(p.type == CommonBlockerType.confirmation);
			panel.iconConfirmationContainer.gameObject.SetActive(p.type == CommonBlockerType.iconConfirmation);
		    panel.ChoiceContainer.gameObject.SetActive(p.type == CommonBlockerType.choice);

		    // sort data
			if (p.type == CommonBlockerType.error)
			{
				// The header gets the layout default here, and the title bit check at the end can
				// replace it.
				panel.title.text = PanelChangeType.defaultTitle_Error;

				if ((p.displayType & PanelChangeType.errorWarningIcon) > 0)
				{
					panel.ErrorWarning_Icon.spriteName = p.iconName;
				}

				if ((p.displayType & PanelChangeType.errorWarningTitle) > 0)
				{
					panel.ErrorWarning_Title.text = p.errorTitleText;
				}

				if ((p.displayType & PanelChangeType.errorWarningDescription) > 0)
				{
					panel.ErrorWarning_Description.text = p.descriptionText;
				}
			}

			if (p.type == CommonBlockerType.confirmation)
			{
				panel.title.text = PanelChangeType.defaultTitle_Confirmation;

				if ((p.displayType & PanelChangeType.confirmationDescription) > 0)
				{
					panel.Confirmation_Description.text = p.descriptionText;
				}

				if ((p.displayType & PanelChangeType.confirmationButton) > 0)
				{
					onButtonClick = p.buttonEvent;
				}

				if ((p.displayType & PanelChangeType.confirmationButtonText) > 0)
				{
					panel.Confirmation_ButtonText.text = p.buttonEventText;
				}
			}

			if (p.type == CommonBlockerType.iconConfirmation)
			{
				panel.title.text = PanelChangeType.defaultTitle_IconConfirmation;

				if ((p.displayType & PanelChangeType.iconConfirmationIcon) > 0)
				{
					panel.iconConfirmation_Icon.spriteName = p.iconName;
				}

				if ((p.displayType & PanelChangeType.iconConfirmationDescription) > 0)
				{
					panel.iconConfirmation_Description.text = p.descriptionText;
				}

				if ((p.displayType & PanelChangeType.iconConfirmationButton) > 0)
				{
					onButtonClick = p.buttonEvent;
				}

				if ((p.displayType & PanelChangeType.iconConfirmationButtonText) > 0)
				{
					panel.iconConfirmation_ButtonText.text = p.buttonEventText;
				}


			}

		    if (p.type == CommonBlockerType.choice)
		    {
		        panel.title.text = PanelChangeType.defaultTitle_Choice;

                if ((p.displayType & PanelChangeType.ChoiceIcon) > 0)
                {
                    panel.Choice_Icon.spriteName = p.iconName;
                }

                if ((p.displayType & PanelChangeType.ChoiceDescription) > 0)
                {
                    panel.Choice_Description.text = p.descriptionText;
                }
                
                // Unlike the other fields, the warning label's visibility follows its bit, not
                // just its text.
                if ((p.displayType & PanelChangeType.ChoiceWarning) > 0)
                {
                    panel.Choice_Warning.gameObject.SetActive(true);
                    panel.Choice_Warning.text = p.warningText;
                }
                else
                {
                    panel.Choice_Warning.gameObject.SetActive(false);
                }

                if ((p.displayType & PanelChangeType.ChoiceLeftButton) > 0)
                {
                    onLeftButtonClick = p.leftButtonEvent;
                }

                if ((p.displayType & PanelChangeType.ChoiceLeftButtonText) > 0)
                {
                    panel.Choice_LeftButtonText.text = p.leftButtonEventText;
                }

                if ((p.displayType & PanelChangeType.ChoiceRightButton) > 0)
                {
                    onRightButtonClick = p.rightButtonEvent;
                }

                if ((p.displayType & PanelChangeType.ChoiceRightButtonText) > 0)
                {
                    panel.Choice_RightButtonText.text = p.rightButtonEventText;
                }


            }

            // This check runs last, so a set title bit overrides the default header of any layout.
            if ((p.displayType & PanelChangeType.title) > 0)
			{
				panel.title.text = p.title;
			}
		}

		/// <summary>
		/// The class is serialized so that Unity stores these references and shows them in the
		/// inspector.
		/// </summary>
		[System.Serializable]
		protected class Panel
		{
			public UILabel title;

			// Error Warning
			public Transform ErrorWarningContainer;
			public UISprite ErrorWarning_Icon;
			public UILabel ErrorWarning_Title;
			public UILabel ErrorWarning_Description;

			// Common Blocker
			public Transform ConfirmationContainer;
			public UILabel Confirmation_Description;
			public UIButton Confirmation_Button;
			public UILabel Confirmation_ButtonText;

			// Common blocker With Icon
			public Transform iconConfirmationContainer;
			public UISprite iconConfirmation_Icon;
			public UILabel iconConfirmation_Description;
			public UIButton iconConfirmation_Button;
			public UILabel iconConfirmation_ButtonText;

            // choice
		    public Transform ChoiceContainer;
            public UISprite Choice_Icon;
            public UILabel Choice_Description;
            public UILabel Choice_Warning;
            public UIButton Choice_LeftButton;
            public UILabel Choice_LeftButtonText;
            public UIButton Choice_RightButton;
            public UILabel Choice_RightButtonText;

            public UIButton BT_Close;
		}


    }
