// Stand-in for NGUI's UIProgressBar: keeps a 0..1 value (snapped to steps), shows it on its foreground, runs onChange.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : UIWidgetContainer
{
    public enum FillDirection
    {
        LeftToRight,
        RightToLeft,
        BottomToTop,
        TopToBottom,
    }

    public static UIProgressBar current;

    public int numberOfSteps = 0;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    [SerializeField] protected UIWidget mBG;
    [SerializeField] protected UIWidget mFG;
    [SerializeField] protected float mValue = 1f;
    [SerializeField] protected FillDirection mFill = FillDirection.LeftToRight;

    // A bar built without its foreground gets one, as every saved bar has.
    public UIWidget foregroundWidget
    {
        get
        {
            // NGUI's getter only returns the field, giving null for a bar without a foreground.
            if (mFG == null)
            {
                mFG = NGUITools.AddWidget<UISprite>(gameObject);
                mFG.name = "Foreground";
                ForceUpdate();
            }
            return mFG;
        }
        set
        {
            if (mFG != value)
            {
                mFG = value;
                ForceUpdate();
            }
        }
    }

    public float value
    {
        get
        {
            if (numberOfSteps > 1)
            {
                return Mathf.Round(mValue * (numberOfSteps - 1)) / (numberOfSteps - 1);
            }
            return mValue;
        }
        set
        {
            float val = Mathf.Clamp01(value);
            if (mValue != val)
            {
                float before = this.value;
                mValue = val;
                if (before != this.value)
                {
                    ForceUpdate();
                }
                // Runs whenever the raw value changes, even within one step (five steps: 0.5 to
                // 0.55 still reads 0.5); NGUI runs onChange only when the stepped value changes.
                if (current == null && NGUITools.GetActive(this) && EventDelegate.IsValid(onChange))
                {
                    current = this;
                    try
                    {
                        EventDelegate.Execute(onChange);
                    }
                    finally
                    {
                        current = null;
                    }
                }
            }
        }
    }

    protected bool isHorizontal
    {
        get { return mFill == FillDirection.LeftToRight || mFill == FillDirection.RightToLeft; }
    }

    protected bool isInverted
    {
        get { return mFill == FillDirection.RightToLeft || mFill == FillDirection.TopToBottom; }
    }

    protected virtual void Start()
    {
        if (mBG != null)
        {
            mBG.autoResizeBoxCollider = true;
        }
        OnStart();
        if (current == null && onChange != null)
        {
            current = this;
            try
            {
                EventDelegate.Execute(onChange);
            }
            finally
            {
                current = null;
            }
        }
        ForceUpdate();
    }

    protected virtual void OnStart()
    {
    }

    // A filled sprite shows the value as its fill amount; any other widget as its draw region,
    // hidden when the value is zero.
    public virtual void ForceUpdate()
    {
        if (mFG == null)
        {
            return;
        }
        float v = value;
        UIBasicSprite sprite = mFG as UIBasicSprite;
        if (sprite != null && sprite.type == UIBasicSprite.Type.Filled)
        {
            if (sprite.fillDirection == UIBasicSprite.FillDirection.Horizontal
                || sprite.fillDirection == UIBasicSprite.FillDirection.Vertical)
            {
                sprite.fillDirection = isHorizontal
                    ? UIBasicSprite.FillDirection.Horizontal
                    : UIBasicSprite.FillDirection.Vertical;
                sprite.invert = isInverted;
            }
            sprite.fillAmount = v;
        }
        else
        {
            if (isHorizontal)
            {
                mFG.drawRegion = isInverted ? new Vector4(1f - v, 0f, 1f, 1f) : new Vector4(0f, 0f, v, 1f);
            }
            else
            {
                mFG.drawRegion = isInverted ? new Vector4(0f, 1f - v, 1f, 1f) : new Vector4(0f, 0f, 1f, v);
            }
            mFG.enabled = v > 0.001f;
        }
    }
}
