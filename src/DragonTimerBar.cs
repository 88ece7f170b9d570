using UnityEngine;

/// <summary>
/// The egg's hatch progress under the lair, refreshed each second.
/// </summary>
public class DragonTimerBar : MonoBehaviour
{
    public UISlider slider;

    public void Init()
    {
        Oscillator.Instance.secondEvent += OnSecond;
        OnSecond(0);
    }

    public void Dispose()
    {
        Oscillator.Instance.secondEvent -= OnSecond;
    }

    private void OnSecond(int time)
    {
        slider.value = Utils.GetDragonProgress();
    }
}
