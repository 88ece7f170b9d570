/*
 * Once Twinkle is called, every frame gives all child sprite renderers the same grey level, and
 * destroying the component sets them back to white.
 */
using UnityEngine;

/// <summary>
/// Makes the sprites of a building pulse while it is selected.
/// </summary>
public class Twinkler : MonoBehaviour
{
    public enum Mode
    {
        LOOP
    }

    private const float PERIOD = 1f;

    private bool _running;

    public void Twinkle(Mode mode)
    {
        _running = true;
    }

    void Update()
    {
        if (!_running)
        {
            return;
        }
        // Brightness swings between 0.5 and 1 once per PERIOD: 1 at time 0, 0.5 at half a second,
        // 1 again at one second.
        float light = 0.75f + 0.25f * Mathf.Cos(Time.time * 2f * Mathf.PI / PERIOD);
        SetColor(new Color(light, light, light, 1f));
    }

    void OnDestroy()
    {
        SetColor(Color.white);
    }

    private void SetColor(Color color)
    {
        foreach (SpriteRenderer sprite in GetComponentsInChildren<SpriteRenderer>())
        {
            sprite.color = color;
        }
    }
}
