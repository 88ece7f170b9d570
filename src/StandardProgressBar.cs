/*
 * Maps a slider's 0-to-1 position onto a long range, showing the value and raising onValueChanged
 * on each change.
 */
using System;
using UnityEngine;

public class StandardProgressBar : MonoBehaviour
{
    public UISlider slider;
    public UILabel valueLabel;

    public event Action<long> onValueChanged;

    private long _min;
    private long _max;

    public void Init(long min, long max)
    {
        _min = min;
        _max = max;
        slider.value = 0f;
        // Set replaces earlier handlers, so calling Init again does not stack callbacks; the call
        // after it reports min at once.
        EventDelegate.Set(slider.onChange, OnSliderChange);
        OnSliderChange();
    }

    private void OnSliderChange()
    {
        // The result is truncated: with min 10, max 110 and the slider at 0.333, the value is 10 +
        // 33 = 43.
        long value = _min + (long)(slider.value * (_max - _min));
        valueLabel.text = value.ToString();
        if (onValueChanged != null)
        {
            onValueChanged(value);
        }
    }
}
