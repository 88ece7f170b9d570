/*
 * Overrides UpdateUI with an empty body, so tile updates change nothing.
 */
using UnityEngine;

public class GVESpriteIndicator : SpriteIndicator
{
	public override void UpdateUI(TileData tile)
	{
	}
}
