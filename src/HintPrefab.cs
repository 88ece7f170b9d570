using UI;
using UnityEngine;

/// <summary>
/// The pointer LinkerHub mounts on a target: a building or plot (mode 0, the stronghold 1), which
/// the city camera then centres, or a HUD button (modes 2 and 3). Para tells what the pointer is
/// for, such as the button to press or the building to build.
/// </summary>
public class HintPrefab : MonoBehaviour
{
    public float focusTime = 0.5f;
    public object Para;

    public void Init(int mode)
    {
        if (mode < 2)
        {
            UIManager.inst.cityCamera.SetTargetPosition(transform.position, true, true);
        }
    }

    public void Dispose()
    {
        Para = null;
        gameObject.SetActive(false);
    }
}
