using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A world's tiles by location; each location has one tile object that the map data updates.
/// </summary>
public class PVPMapData
{
    public static readonly PVPMapData MapData = new PVPMapData(new Vector2(1280, 2560));

    public Vector2 TilesPerKingdom;

    private Dictionary<Coordinate, TileData> _tiles = new Dictionary<Coordinate, TileData>();

    public static void Initialize()
    {
    }

    public PVPMapData(Vector2 tilesPerKingdom)
    {
        TilesPerKingdom = tilesPerKingdom;
    }

    public TileData GetReferenceAt(Coordinate location)
    {
        TileData tile;
        if (!_tiles.TryGetValue(location, out tile))
        {
            tile = new TileData();
            tile.Location = location;
            _tiles.Add(location, tile);
        }
        return tile;
    }
}
