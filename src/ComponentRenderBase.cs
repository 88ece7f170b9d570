using UnityEngine;

/// <summary>
/// A view fed with one piece of data: FeedData keeps it and calls Init.
/// </summary>
public class ComponentRenderBase : MonoBehaviour
{
    protected IComponentData data;

    public void FeedData(IComponentData data)
    {
        this.data = data;
        Init();
    }

    public virtual void Init()
    {
    }

    public virtual void Dispose()
    {
    }
}
