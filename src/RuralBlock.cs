using UnityEngine;

/// <summary>
/// A block of rural plots, known by its id.
/// </summary>
public class RuralBlock : MonoBehaviour
{
    public long blockId;

    public void Init()
    {
    }

    public void Dispose()
    {
    }
}
