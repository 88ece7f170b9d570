/*
 * A confirmation popup that shows either two buttons, left and right, or one middle button,
 * depending on how many button labels are given. ShowQuestion stores the click callbacks and makes
 * the popup visible. Every click or cancel runs through CleanupAndClose, which clears all
 * callbacks and hides the popup, so a callback can fire at most once per showing.
 */
using UnityEngine;
using UI;

public class QuestionDlg : Popup 
{
	public UIButton leftButton;
	public UIButton rightButton;
	public UILabel leftLabel;
	public UILabel rightLable;

    public UIButton middleButton;
    public UILabel middleButtonLabel;

	public UILabel description;

	EventDelegate.Callback _leftClick;
	EventDelegate.Callback _rightClick;
    EventDelegate.Callback _middleClick;

	/// <summary>
	/// Hidden on load so the popup appears only through ShowQuestion.
	/// </summary>
	void Awake()
	{
		this.gameObject.SetActive(false);
	}

    public void ShowQuestion(string inDescription,  string inLeftButtonName,EventDelegate.Callback inClickLeft, string inRightButtonName, EventDelegate.Callback inClickRight)
	{
        if (inDescription != null && description != null)
            this.description.text = inDescription;

		// With both labels empty, the error is logged and the popup stays hidden, although the
		// description may already have been changed.
		if(string.IsNullOrEmpty(inLeftButtonName) && string.IsNullOrEmpty(inRightButtonName))
		{
			D.error("At leaset one of button need to active");
			return ;
		}

        // Exactly one label given switches to the single middle button. That button takes the
        // label and callback of whichever side was supplied, and the left and right buttons are
        // hidden.
        bool needShowMiddle = string.IsNullOrEmpty(inLeftButtonName) || string.IsNullOrEmpty(inRightButtonName);

		this.leftButton.gameObject.SetActive(!needShowMiddle);
		this.rightButton.gameObject.SetActive(!needShowMiddle);
        this.middleButton.gameObject.SetActive(needShowMiddle);

		if(!string.IsNullOrEmpty(inLeftButtonName))
		{
            UILabel label = needShowMiddle ? middleButtonLabel : leftLabel;
            if (needShowMiddle)
            {
                _middleClick = inClickLeft;
            }
            else
            {
                _leftClick = inClickLeft;
            }
            label.text = inLeftButtonName;
		}

		if(!string.IsNullOrEmpty(inRightButtonName))
		{
            UILabel label = needShowMiddle ? middleButtonLabel : rightLable;
            if (needShowMiddle)
            {
                _middleClick = inClickRight;
            }
            else
            {
                _rightClick = inClickRight;
            }
            label.text = inRightButtonName;
		}

		this.gameObject.SetActive(true);
	}

	public void CancelQuestion()
	{
		this.CleanupAndClose();
	}

	public void ClickLeft()
	{
		if(_leftClick != null)
		{
			_leftClick();
		}

		this.CleanupAndClose();
	}

	public void ClickRight()
	{
		if(_rightClick != null)
		{
			_rightClick();
		}

		this.CleanupAndClose();
	}

    public void ClickMiddle()
    {
        if (_middleClick != null)
        {
            _middleClick();
        }

        this.CleanupAndClose();
    }

	/// <summary>
	/// All three callbacks are cleared, not only the one used, so nothing from this showing carries
	/// over to the next.
	/// </summary>
	void CleanupAndClose()
	{
		this._leftClick = null;
		this._rightClick = null;
        this._middleClick = null;

		this.gameObject.SetActive(false);
	}
}
