/*
 * Rebuilds per-type totals from the city's troop table, whose string keys begin with a troop
 * type's name.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Counts the troops standing on the parade ground, by type, from the city's garrison.
/// </summary>
public class ParadeGroundManager : MonoBehaviour
{
    public Dictionary<TroopType, long> troops = new Dictionary<TroopType, long>();

    public void FreshCityTroops()
    {
        // Clearing first lets repeated refreshes recount rather than add up.
        troops.Clear();
        foreach (KeyValuePair<string, long> troop in CityManager.inst.troops)
        {
            // A key counts under every type whose name it starts with.
            foreach (TroopType type in System.Enum.GetValues(typeof(TroopType)))
            {
                if (troop.Key.StartsWith(type.ToString()))
                {
                    AddMoreTroops(type, troop.Value);
                }
            }
        }
    }

    public void AddMoreTroops(TroopType type, long count)
    {
        long shown;
        // A new type leaves shown at 0, so adding 50 then 30 gives 80.
        troops.TryGetValue(type, out shown);
        troops[type] = shown + count;
    }
}
