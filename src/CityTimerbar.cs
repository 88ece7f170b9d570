using UnityEngine;

/// <summary>
/// The bar over the dragon lair telling how far the egg has come.
/// </summary>
public class CityTimerbar : MonoBehaviour
{
    public UILabel label;
    public UISlider slider;

    public void Open(Transform target)
    {
        transform.localPosition = Vector3.zero;
    }

    public void RefreshDragonLabel()
    {
        float progress = Utils.GetDragonProgress();
        slider.value = progress;
        label.text = Mathf.FloorToInt(progress * 100) + "%";
    }
}
