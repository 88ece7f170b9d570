// Stand-in for NGUI's UIRect: the base of widgets and panels, with its four anchor points.
using System;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    [Serializable]
    public class AnchorPoint
    {
        public Transform target;
        public float relative = 0f;
        public int absolute = 0;

        public AnchorPoint()
        {
        }

        public AnchorPoint(float relative)
        {
            this.relative = relative;
        }

        public void Set(float relative, float absolute)
        {
            this.relative = relative;
            this.absolute = Mathf.FloorToInt(absolute + 0.5f);
        }

        public void Set(Transform target, float relative, float absolute)
        {
            this.target = target;
            Set(relative, absolute);
        }
    }

    public AnchorPoint leftAnchor = new AnchorPoint();
    public AnchorPoint rightAnchor = new AnchorPoint(1f);
    public AnchorPoint bottomAnchor = new AnchorPoint();
    public AnchorPoint topAnchor = new AnchorPoint(1f);

    public GameObject cachedGameObject
    {
        get { return gameObject; }
    }

    public Transform cachedTransform
    {
        get { return transform; }
    }

    public UIRect parent
    {
        get { return transform.parent == null ? null : NGUITools.FindInParents<UIRect>(transform.parent.gameObject); }
    }

    public UIRoot root
    {
        get { return NGUITools.FindInParents<UIRoot>(gameObject); }
    }

    public bool isAnchored
    {
        get { return leftAnchor.target || rightAnchor.target || topAnchor.target || bottomAnchor.target; }
    }

    public abstract float alpha { get; set; }

    public abstract Vector3[] worldCorners { get; }

    protected virtual void Awake()
    {
    }

    protected virtual void OnEnable()
    {
    }

    protected virtual void OnDisable()
    {
    }

    protected void Start()
    {
        OnStart();
    }

    /// <summary>
    /// Anchors are never applied: this only calls OnUpdate, while NGUI's UIRect first moves
    /// anchored edges to their targets.
    /// </summary>
    public void Update()
    {
        OnUpdate();
    }

    protected virtual void OnStart()
    {
    }

    protected virtual void OnUpdate()
    {
    }
}
