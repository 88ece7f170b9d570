// Stand-in for NGUI's UIRoot: scales the UI so that its height in units is the active height.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
    public enum Scaling
    {
        Flexible,
        Constrained,
        ConstrainedOnMobiles,
    }

    public Scaling scalingStyle = Scaling.Flexible;
    public int manualWidth = 1280;
    public int manualHeight = 720;
    public int minimumHeight = 320;
    public int maximumHeight = 1536;
    public bool fitWidth = false;
    public bool fitHeight = true;

    public int activeHeight
    {
        get
        {
            if (scalingStyle == Scaling.Flexible)
            {
                return Mathf.Clamp(Screen.height, minimumHeight, maximumHeight);
            }
            // ConstrainedOnMobiles takes this constrained path on every platform here; NGUI uses
            // it only on mobile platforms and the flexible path elsewhere.
            float aspect = Screen.height > 0 ? (float)Screen.width / Screen.height : 1f;
            float initialAspect = manualHeight > 0 ? (float)manualWidth / manualHeight : 1f;
            int byWidth = Mathf.RoundToInt(manualWidth / aspect);
            if (fitWidth && fitHeight)
            {
                return initialAspect > aspect ? byWidth : manualHeight;
            }
            if (fitWidth)
            {
                return byWidth;
            }
            if (fitHeight)
            {
                return manualHeight;
            }
            return initialAspect < aspect ? byWidth : manualHeight;
        }
    }

    protected virtual void Start()
    {
        UpdateScale();
    }

    void Update()
    {
        UpdateScale();
    }

    public void UpdateScale()
    {
        int height = activeHeight;
        if (height > 0)
        {
            float size = 2f / height;
            if (transform.localScale != new Vector3(size, size, size))
            {
                transform.localScale = new Vector3(size, size, size);
            }
        }
    }
}
