// Stand-in for NGUI's UIButton: runs its onClick delegates when tapped while enabled, and swaps sprites by state.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Adds sprite swaps to the colour tint: OnInit records the UISprite's current sprite as the normal
/// one, and each state shows its named sprite, keeping the current one when that name is empty;
/// Hover falls back to normal.
/// </summary>
public class UIButton : UIButtonColor
{
    public static UIButton current;

    public string hoverSprite;
    public string pressedSprite;
    public string disabledSprite;
    public List<EventDelegate> onClick = new List<EventDelegate>();

    [SerializeField] bool mIsEnabled = true;
    [System.NonSerialized] UISprite mSprite;
    [System.NonSerialized] string mNormalSprite;

    // With a collider the button is enabled with it, as in NGUI; without one it keeps its own flag.
    public override bool isEnabled
    {
        get
        {
            if (!enabled)
            {
                return false;
            }
            // Only a 3D Collider is checked here; NGUI also looks at a Collider2D.
            Collider col = GetComponent<Collider>();
            if (col != null)
            {
                return col.enabled;
            }
            return mIsEnabled;
        }
        set
        {
            if (isEnabled == value)
            {
                return;
            }
            Collider col = GetComponent<Collider>();
            if (col != null)
            {
                col.enabled = value;
            }
            mIsEnabled = value;
            SetState(value ? State.Normal : State.Disabled, false);
        }
    }

    public string normalSprite
    {
        get
        {
            if (!mInitDone)
            {
                OnInit();
            }
            return mNormalSprite;
        }
        set
        {
            if (!mInitDone)
            {
                OnInit();
            }
            mNormalSprite = value;
            if (mSprite != null && mState == State.Normal)
            {
                mSprite.spriteName = value;
            }
        }
    }

    protected override void OnInit()
    {
        base.OnInit();
        mSprite = mWidget as UISprite;
        if (mSprite != null)
        {
            mNormalSprite = mSprite.spriteName;
        }
    }

    protected override void OnEnable()
    {
        if (!isEnabled)
        {
            SetState(State.Disabled, true);
        }
        else if (mInitDone)
        {
            SetState(State.Normal, true);
        }
    }

    protected virtual void OnClick()
    {
        if (current == null && isEnabled)
        {
            current = this;
            try
            {
                EventDelegate.Execute(onClick);
            }
            finally
            {
                current = null;
            }
        }
    }

    public override void SetState(State state, bool immediate)
    {
        base.SetState(state, immediate);
        if (mSprite == null)
        {
            return;
        }
        switch (state)
        {
            case State.Normal:
                SetSprite(mNormalSprite);
                break;
            case State.Hover:
                SetSprite(string.IsNullOrEmpty(hoverSprite) ? mNormalSprite : hoverSprite);
                break;
            case State.Pressed:
                SetSprite(pressedSprite);
                break;
            case State.Disabled:
                SetSprite(disabledSprite);
                break;
        }
    }

    protected void SetSprite(string sp)
    {
        if (mSprite != null && !string.IsNullOrEmpty(sp) && mSprite.spriteName != sp)
        {
            mSprite.spriteName = sp;
        }
    }
}
