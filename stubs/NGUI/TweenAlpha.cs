// Stand-in for NGUI's TweenAlpha: tweens the alpha of a widget or panel, or of a SpriteRenderer.
using UnityEngine;

/// <summary>
/// Alpha goes through a UIRect on the object, else its SpriteRenderer, else a UIRect below it,
/// looked up once; with none, value reads 1 and writes are dropped.
/// </summary>
public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    [System.NonSerialized] bool mCached = false;
    [System.NonSerialized] UIRect mRect;
    [System.NonSerialized] SpriteRenderer mSr;

    void Cache()
    {
        mCached = true;
        mRect = GetComponent<UIRect>();
        if (mRect == null)
        {
            mSr = GetComponent<SpriteRenderer>();
            if (mSr == null)
            {
                mRect = GetComponentInChildren<UIRect>();
            }
        }
    }

    public float value
    {
        get
        {
            if (!mCached)
            {
                Cache();
            }
            if (mRect != null)
            {
                return mRect.alpha;
            }
            if (mSr != null)
            {
                return mSr.color.a;
            }
            return 1f;
        }
        set
        {
            if (!mCached)
            {
                Cache();
            }
            if (mRect != null)
            {
                mRect.alpha = value;
            }
            else if (mSr != null)
            {
                Color c = mSr.color;
                c.a = value;
                mSr.color = c;
            }
        }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = Mathf.Lerp(from, to, factor);
    }

    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        return Begin(go, duration, alpha, 0f);
    }

    public static TweenAlpha Begin(GameObject go, float duration, float alpha, float delay)
    {
        TweenAlpha comp = UITweener.Begin<TweenAlpha>(go, duration);
        comp.from = comp.value;
        comp.to = alpha;
        comp.delay = delay;
        if (duration <= 0f)
        {
            comp.Sample(1f, true);
            comp.enabled = false;
        }
        return comp;
    }
}
