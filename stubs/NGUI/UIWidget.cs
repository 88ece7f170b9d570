// Stand-in for NGUI's UIWidget: holds colour, alpha, size, depth and pivot; draws nothing.
using System;
using UnityEngine;

public class UIWidget : UIRect
{
    public enum Pivot
    {
        TopLeft,
        Top,
        TopRight,
        Left,
        Center,
        Right,
        BottomLeft,
        Bottom,
        BottomRight,
    }

    public delegate void OnDimensionsChanged();

    [SerializeField] protected Color mColor = Color.white;
    [SerializeField] protected Pivot mPivot = Pivot.Center;
    [SerializeField] protected int mWidth = 100;
    [SerializeField] protected int mHeight = 100;
    [SerializeField] protected int mDepth = 0;
    [SerializeField] protected Vector4 mDrawRegion = new Vector4(0f, 0f, 1f, 1f);

    public OnDimensionsChanged onChange;
    public bool autoResizeBoxCollider = false;

    public int width
    {
        get { return mWidth; }
        set
        {
            value = Mathf.Max(value, minWidth);
            if (mWidth != value)
            {
                mWidth = value;
                OnDimensionsChange();
            }
        }
    }

    public int height
    {
        get { return mHeight; }
        set
        {
            value = Mathf.Max(value, minHeight);
            if (mHeight != value)
            {
                mHeight = value;
                OnDimensionsChange();
            }
        }
    }

    public virtual int minWidth
    {
        get { return 2; }
    }

    public virtual int minHeight
    {
        get { return 2; }
    }

    public Color color
    {
        get { return mColor; }
        set { mColor = value; }
    }

    public override float alpha
    {
        get { return mColor.a; }
        // This only stores the alpha. NGUI's setter also invalidates the widget so it is redrawn.
        set { mColor.a = value; }
    }

    public float finalAlpha
    {
        get
        {
            UIPanel p = panel;
            // This scales only by the panel's alpha. NGUI multiplies by the parent rect's final
            // alpha, and that parent may be an enclosing widget.
            return mColor.a * (p != null ? p.finalAlpha : 1f);
        }
    }

    public bool isVisible
    {
        // Clipping is ignored here. NGUI's check also requires the widget to lie inside its
        // panel's clip area.
        get { return enabled && gameObject.activeInHierarchy && finalAlpha > 0.001f; }
    }

    public Pivot pivot
    {
        get { return mPivot; }
        // This only stores the pivot. NGUI's setter also shifts the transform so the widget stays
        // where it was on screen.
        set { mPivot = value; }
    }

    public int depth
    {
        get { return mDepth; }
        set { mDepth = value; }
    }

    public int raycastDepth
    {
        get
        {
            UIPanel p = panel;
            return p != null ? mDepth + p.depth * 1000 : mDepth;
        }
    }

    public Vector2 pivotOffset
    {
        get { return NGUIMath.GetPivotOffset(mPivot); }
    }

    public UIPanel panel
    {
        get { return NGUITools.FindInParents<UIPanel>(gameObject); }
    }

    public virtual Texture mainTexture
    {
        get { return null; }
        set { throw new NotImplementedException(GetType() + " has no mainTexture setter"); }
    }

    public Vector4 drawRegion
    {
        get { return mDrawRegion; }
        set { mDrawRegion = value; }
    }

    public Vector4 drawingDimensions
    {
        get
        {
            Vector2 offset = pivotOffset;
            float x0 = -offset.x * mWidth;
            float y0 = -offset.y * mHeight;
            float x1 = x0 + mWidth;
            float y1 = y0 + mHeight;
            return new Vector4(Mathf.Lerp(x0, x1, mDrawRegion.x), Mathf.Lerp(y0, y1, mDrawRegion.y),
                Mathf.Lerp(x0, x1, mDrawRegion.z), Mathf.Lerp(y0, y1, mDrawRegion.w));
        }
    }

    public Vector2 localSize
    {
        get { return new Vector2(mWidth, mHeight); }
    }

    public Vector3[] localCorners
    {
        get
        {
            Vector2 offset = pivotOffset;
            float x0 = -offset.x * mWidth;
            float y0 = -offset.y * mHeight;
            float x1 = x0 + mWidth;
            float y1 = y0 + mHeight;
            return new Vector3[] { new Vector3(x0, y0), new Vector3(x0, y1), new Vector3(x1, y1), new Vector3(x1, y0) };
        }
    }

    public override Vector3[] worldCorners
    {
        get
        {
            Vector3[] corners = localCorners;
            for (int i = 0; i < 4; ++i)
            {
                corners[i] = transform.TransformPoint(corners[i]);
            }
            return corners;
        }
    }

    public Vector3 localCenter
    {
        get
        {
            Vector3[] c = localCorners;
            return Vector3.Lerp(c[0], c[2], 0.5f);
        }
    }

    public Vector3 worldCenter
    {
        get { return transform.TransformPoint(localCenter); }
    }

    public void SetDimensions(int w, int h)
    {
        if (mWidth != w || mHeight != h)
        {
            mWidth = Mathf.Max(w, minWidth);
            mHeight = Mathf.Max(h, minHeight);
            OnDimensionsChange();
        }
    }

    void OnDimensionsChange()
    {
        if (autoResizeBoxCollider)
        {
            ResizeCollider();
        }
        if (onChange != null)
        {
            onChange();
        }
    }

    public void ResizeCollider()
    {
        NGUITools.UpdateWidgetCollider(gameObject);
    }

    /// <summary>
    /// This body is empty. NGUI's version flags the widget so its panel rebuilds the geometry.
    /// </summary>
    public virtual void MarkAsChanged()
    {
    }
}
