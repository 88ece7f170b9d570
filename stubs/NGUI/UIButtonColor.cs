// Stand-in for NGUI's UIButtonColor: tints its target widget by state (normal, hover, pressed, disabled).
using UnityEngine;

/// <summary>
/// Tints the UIWidget on tweenTarget, which defaults to this object, with each state's colour; for
/// Normal it restores the colour captured at OnInit.
/// </summary>
public class UIButtonColor : UIWidgetContainer
{
    public enum State
    {
        Normal,
        Hover,
        Pressed,
        Disabled,
    }

    public GameObject tweenTarget;
    public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
    public Color pressed = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
    public Color disabledColor = Color.grey;
    public float duration = 0.2f;

    [System.NonSerialized] protected Color mDefaultColor;
    [System.NonSerialized] protected bool mInitDone = false;
    [System.NonSerialized] protected UIWidget mWidget;
    [System.NonSerialized] protected State mState = State.Normal;

    public State state
    {
        get { return mState; }
        set { SetState(value, false); }
    }

    public Color defaultColor
    {
        get
        {
            if (!mInitDone)
            {
                OnInit();
            }
            return mDefaultColor;
        }
        set
        {
            if (!mInitDone)
            {
                OnInit();
            }
            mDefaultColor = value;
            if (mState == State.Normal && mWidget != null)
            {
                mWidget.color = value;
            }
        }
    }

    public virtual bool isEnabled
    {
        get { return enabled; }
        set { enabled = value; }
    }

    protected virtual void OnInit()
    {
        mInitDone = true;
        if (tweenTarget == null)
        {
            tweenTarget = gameObject;
        }
        mWidget = tweenTarget.GetComponent<UIWidget>();
        if (mWidget != null)
        {
            mDefaultColor = mWidget.color;
        }
    }

    protected virtual void Awake()
    {
        if (!mInitDone)
        {
            OnInit();
        }
    }

    protected virtual void OnEnable()
    {
        if (mInitDone && isEnabled)
        {
            SetState(State.Normal, true);
        }
    }

    protected virtual void OnDisable()
    {
        if (mInitDone && tweenTarget != null)
        {
            SetState(State.Normal, true);
        }
    }

    /// <summary>
    /// The colour changes at once, ignoring instant and duration; NGUI tweens it over duration with
    /// TweenColor unless instant is true.
    /// </summary>
    public virtual void SetState(State state, bool instant)
    {
        if (!mInitDone)
        {
            mInitDone = true;
            OnInit();
        }
        if (mState == state)
        {
            return;
        }
        mState = state;
        if (mWidget == null)
        {
            return;
        }
        switch (state)
        {
            case State.Hover:
                mWidget.color = hover;
                break;
            case State.Pressed:
                mWidget.color = pressed;
                break;
            case State.Disabled:
                mWidget.color = disabledColor;
                break;
            default:
                mWidget.color = mDefaultColor;
                break;
        }
    }
}
