/*
 * Holds the label, slider and sprite references a PVE result screen fills in, with no logic of its
 * own. In TroopType, count comes last and equals 5, the number of members before it.
 */
using UnityEngine;

public class PVEResult : MonoBehaviour
{
	public enum TroopType
	{
		infantry,
		ranged,
		cavalry,
		mage,
		siege,
		count
	}

	public UILabel titleLabel;

	public UILabel xpEarned;

	public UILabel troopsSurvived;

	public UILabel enemyKilled;

	public UILabel lostInfantryLabel;

	public UISlider lostInfantrySlider;

	public UILabel lostCavalryLabel;

	public UISlider lostCavalrySlider;

	public UILabel lostRangedLabel;

	public UISlider lostRangedSlider;

	public UILabel lostArtilleryCloseLabel;

	public UISlider lostArtilleryCloseSlider;

	public UILabel lostArtilleryDistanceLabel;

	public UISlider lostArtilleryDistanceSlider;

	public UISprite[] rewardObject;

	public UILabel[] rewardLabel;
}
