// Stand-in for NGUI's UISlider: a progress bar the player can drag; here it only keeps its value.
using UnityEngine;

public class UISlider : UIProgressBar
{
    public float sliderValue
    {
        get { return value; }
        set { this.value = value; }
    }

    public bool isColliderEnabled
    {
        get
        {
            Collider c = GetComponent<Collider>();
            return c == null || c.enabled;
        }
    }
}
