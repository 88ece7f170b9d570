using UnityEngine;

public interface IVfx
{
    GameObject gameObject { get; }
}
