/*
 * Holds a separate map data instance for the pit, with (640, 1280) tiles per kingdom.
 */
using UnityEngine;

public class PitMapData
{
    public static readonly PVPMapData MapData = new PVPMapData(new Vector2(640, 1280));
}
