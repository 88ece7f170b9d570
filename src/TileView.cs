/*
 * Holds the GameObject used as a tile's asset and has no behavior.
 */
using UnityEngine;

public class TileView
{
    public GameObject TileAsset;
}
