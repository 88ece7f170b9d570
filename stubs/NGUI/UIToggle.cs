// Stand-in for NGUI's UIToggle: a checkbox or radio button; a tap flips it, and a group keeps one on.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : UIWidgetContainer
{
    public delegate bool Validate(bool choice);

    public static List<UIToggle> list = new List<UIToggle>();
    public static UIToggle current;

    public int group = 0;
    public UIWidget activeSprite;
    public bool startsActive = false;
    public bool instantTween = false;
    public bool optionCanBeNone = false;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    public Validate validator;

    [System.NonSerialized] bool mIsActive = true;
    [System.NonSerialized] bool mStarted = false;

    public bool value
    {
        get { return mStarted ? mIsActive : startsActive; }
        set
        {
            if (!mStarted)
            {
                startsActive = value;
            }
            else if (group == 0 || value || optionCanBeNone || !mStarted)
            {
                Set(value);
            }
        }
    }

    public bool isColliderEnabled
    {
        get
        {
            Collider c = GetComponent<Collider>();
            return c == null || c.enabled;
        }
    }

    public static UIToggle GetActiveToggle(int group)
    {
        for (int i = 0; i < list.Count; ++i)
        {
            UIToggle toggle = list[i];
            if (toggle != null && toggle.group == group && toggle.mIsActive)
            {
                return toggle;
            }
        }
        return null;
    }

    void OnEnable()
    {
        list.Add(this);
    }

    void OnDisable()
    {
        list.Remove(this);
    }

    void Start()
    {
        mIsActive = !startsActive;
        mStarted = true;
        bool instant = instantTween;
        instantTween = true;
        Set(startsActive);
        instantTween = instant;
    }

    void OnClick()
    {
        if (enabled && isColliderEnabled && UICamera.currentTouchID != -2)
        {
            value = !value;
        }
    }

    /// <summary>
    /// This only fades activeSprite. NGUI's Set can also play an activeAnimation or animator when
    /// the state flips, and this stub leaves that out.
    /// </summary>
    public void Set(bool state)
    {
        if (validator != null && !validator(state))
        {
            return;
        }
        if (!mStarted)
        {
            mIsActive = state;
            startsActive = state;
            if (activeSprite != null)
            {
                activeSprite.alpha = state ? 1f : 0f;
            }
        }
        else if (mIsActive != state)
        {
            if (group != 0 && state)
            {
                for (int i = 0, imax = list.Count; i < imax; )
                {
                    UIToggle cb = list[i];
                    if (cb != null && cb != this && cb.group == group)
                    {
                        cb.Set(false);
                    }
                    if (list.Count != imax)
                    {
                        imax = list.Count;
                        i = 0;
                    }
                    else
                    {
                        ++i;
                    }
                }
            }
            mIsActive = state;
            if (activeSprite != null)
            {
                if (instantTween || !NGUITools.GetActive(this))
                {
                    activeSprite.alpha = mIsActive ? 1f : 0f;
                }
                else
                {
                    TweenAlpha.Begin(activeSprite.gameObject, 0.15f, mIsActive ? 1f : 0f);
                }
            }
            UIToggle tog = current;
            current = this;
            try
            {
                EventDelegate.Execute(onChange);
            }
            finally
            {
                current = tog;
            }
        }
    }
}
