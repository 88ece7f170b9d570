/*
 * Keeps one tile object for each location, with tiles per kingdom set at construction. A
 * nearest-match search looks at every stored tile in the caller's kingdom (same K). GetReferenceAt
 * makes a tile for a location on its first request and returns that same object on every later
 * request.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A world's tiles by location; each location has one tile object that the map data updates.
/// </summary>
public class PVPMapData
{
    /// <summary>
    /// The shared world map, built with 1280 by 1280... tiles per kingdom given as (1280, 2560).
    /// </summary>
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

    public TileData GetSingleNearFarmOrSwamill(Coordinate location)
    {
        return GetSingleNear(location, tile => tile.TileType == TileType.Farm || tile.TileType == TileType.Sawmill);
    }

    public TileData GetSingleNearMonster(Coordinate location)
    {
        return GetSingleNear(location, tile => tile.TileType == TileType.Monster);
    }

    /// <summary>
    /// Scans every stored tile, keeping the match in the same kingdom with the smallest squared
    /// distance. The strict less-than means that on a tie the first tile found stays. Returns null
    /// when nothing matches or when no tiles are stored.
    /// </summary>
    private TileData GetSingleNear(Coordinate location, System.Predicate<TileData> match)
    {
        TileData nearest = null;
        foreach (TileData tile in _tiles.Values)
        {
            if (tile.Location.K == location.K && match(tile) && (nearest == null || Distance(tile.Location, location) < Distance(nearest.Location, location)))
            {
                nearest = tile;
            }
        }
        return nearest;
    }

    /// <summary>
    /// Squared distance, used only to compare tiles, so no square root is needed; for example (3,4)
    /// against (0,0) gives 9 + 16 = 25.
    /// </summary>
    private static long Distance(Coordinate a, Coordinate b)
    {
        return (a.X - b.X) * (a.X - b.X) + (a.Y - b.Y) * (a.Y - b.Y);
    }

    /// <summary>
    /// On a miss it creates the tile, sets its location and stores it, so callers always get a tile
    /// and can update it in place.
    /// </summary>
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
