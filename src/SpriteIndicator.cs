/*
 * Component base whose UpdateUI for a tile does nothing unless a subclass overrides it.
 */
using UnityEngine;

public class SpriteIndicator : MonoBehaviour
{
    public virtual void UpdateUI(TileData tile)
    {
    }
}
