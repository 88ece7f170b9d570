using System;
using UnityEngine;

/// <summary>
/// Troops walking to the parade ground; onTroopArraived tells of each group that gets there.
/// </summary>
public class CityTroopsAnimManager : MonoBehaviour
{
    public event Action<TroopType, long> onTroopArraived;

    public void ClearTroops()
    {
    }
}
