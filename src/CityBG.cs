using UnityEngine;

/// <summary>
/// The ground behind the city map; it stays centred under the city camera.
/// </summary>
public class CityBG : MonoBehaviour
{
    private Transform _camera;

    public void Init()
    {
        _camera = UI.UIManager.inst.cityCamera.transform;
    }

    void LateUpdate()
    {
        if (_camera != null)
        {
            transform.position = new Vector3(_camera.position.x, _camera.position.y, transform.position.z);
        }
    }
}
