using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An empty place for a building on the city map, in zone 1 (rural) or 2 (urban). A plot under a
/// building is hidden; a tap on a shown plot asks for a building on it.
/// </summary>
public class CityPlotController : MonoBehaviour
{
    public static Action<int, GameObject, string> onPlotClicked;

    private static SortedDictionary<long, CityPlotController> _plots = new SortedDictionary<long, CityPlotController>();

    public int zone;
    public long slotId;

    public static void Register(CityPlotController plot)
    {
        _plots[plot.slotId] = plot;
    }

    public static CityPlotController GetPlot(long slot)
    {
        CityPlotController plot;
        _plots.TryGetValue(slot, out plot);
        return plot;
    }

    public static void SetVisible(long slot, bool visible)
    {
        CityPlotController plot = GetPlot(slot);
        if (plot != null)
        {
            plot.gameObject.SetActive(visible);
        }
    }

    public static void Clear()
    {
        _plots.Clear();
    }

    /// <summary>
    /// The free plot of the zone with the lowest slot, or null when the zone is full.
    /// </summary>
    public static CityPlotController GetIdlePlot(int zone, string buildingType)
    {
        foreach (CityPlotController plot in _plots.Values)
        {
            if (plot != null && plot.zone == zone && plot.gameObject.activeSelf)
            {
                return plot;
            }
        }
        return null;
    }

    public void Reset()
    {
        gameObject.SetActive(true);
    }

    /// <summary>
    /// A hint on the plot names the building it was pointed at for.
    /// </summary>
    void OnClick()
    {
        HintPrefab hint = GetComponentInChildren<HintPrefab>();
        if (onPlotClicked != null)
        {
            onPlotClicked(zone, gameObject, hint == null ? null : hint.Para as string);
        }
    }
}
