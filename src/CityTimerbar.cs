using UnityEngine;

/// <summary>
/// The bar over the dragon lair telling how far the egg has come, refreshed each second.
/// </summary>
public class CityTimerbar : MonoBehaviour
{
    public UILabel label;
    public UISlider slider;

    public void Open(Transform target)
    {
        transform.localPosition = Vector3.zero;
        Oscillator.Instance.secondEvent += OnSecond;
    }

    void OnDestroy()
    {
        if (Oscillator.IsAvailable)
        {
            Oscillator.Instance.secondEvent -= OnSecond;
        }
    }

    void OnSecond(int time)
    {
        RefreshDragonLabel();
    }

    public void RefreshDragonLabel()
    {
        float progress = Utils.GetDragonProgress();
        slider.value = progress;
        label.text = Mathf.FloorToInt(progress * 100) + "%";
    }
}
