using System;
using UnityEngine;

/// <summary>
/// A march on the map: set up from its data, then shown, turned toward its heading and played in action.
/// </summary>
public class MarchView : MonoBehaviour
{
    protected MarchViewControler.Data data;

    public void Init(Action onInited)
    {
        if (onInited != null)
        {
            onInited();
        }
    }

    public void Setup(MarchViewControler.Data data, bool immediate, Action onReady)
    {
        this.data = data;
        if (onReady != null)
        {
            onReady();
        }
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Rotate(Vector3 dir)
    {
        transform.rotation = Quaternion.LookRotation(dir);
    }

    public void Action(int action, Vector3 delta, float radius)
    {
    }

    public void Dispose()
    {
        data = default(MarchViewControler.Data);
    }
}
