// Stand-in for NGUI's UIWidgetContainer: the marker base of grids, tables, buttons and toggles.
using UnityEngine;

public abstract class UIWidgetContainer : MonoBehaviour
{
}
