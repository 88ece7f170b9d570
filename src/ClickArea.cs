/*
 * String identifiers for the screen areas and entry points whose clicks are reported as analytics
 * events. OperationTrace sends them as the area_id of click_area events. Fields ending in Prefix
 * are joined with a suffix, such as a building type or circle-menu key, and the rest are sent
 * whole through TraceClick. They are static readonly strings rather than constants, so they cannot
 * be used as case labels in a switch and must be compared by equality.
 */
using UnityEngine;

public static class ClickArea
{
	/// <summary>
	/// Each prefix ends in an underscore, so a joined id reads as prefix, underscore, key; for
	/// example ClickBuildingPrefix with "Farm" gives "CityBuilding_Farm".
	/// </summary>
	public static readonly string ClickBuildingPrefix = "CityBuilding_";
	public static readonly string ClickCircleMenuPrefix = "CircleMenu_";
	public static readonly string ShopItemDetailPrefix = "ShopItemDetail_";
	public static readonly string ClickGetMoreButtonPrefix = "GetMoreButton_";

	/// <summary>
	/// The value, not the field name, is what reaches the analytics data, and here they differ: the
	/// value ends in Rank.
	/// </summary>
	public static readonly string TavernWheelRewardPicked = "TavernWheelRewardPickedRank";
	public static readonly string Ann2SignUpRewardPicked = "Ann2SignUpRewardPicked";
	public static readonly string MonthCardOutSide = "MonthCardOutSide";
	public static readonly string MonthCardTimerCheast = "MonthCardTimerCheast";
	public static readonly string FortuneTellerOutSide = "FortuneTellerOutSide";
	public static readonly string FirstMarksmanOutSide = "FirstMarksmanOutSide";
	public static readonly string DailyRewardOutSide = "DailyRewardOutSide";
	public static readonly string Iap_OpenMonthCard = "Iap_OpenMonthCard";
	/// <summary>
	/// Lowercase, unlike its neighbours; area ids are compared as exact strings, so the recorded
	/// value is exactly "vip".
	/// </summary>
	public static readonly string Vip = "vip";
	public static readonly string Resource = "Resource";
	public static readonly string ActivityCenter = "ActivityCenter";
	public static readonly string PackageShop = "PackageShop";
	public static readonly string Item = "Item";
	public static readonly string MonthCardInFarm = "MonthCardInFarm";
	public static readonly string PlayerInformation = "PlayerInformation";
	public static readonly string SwichToKingdomMap = "SwichToKingdomMap";
	public static readonly string SwichToCity = "SwichToCity";
	public static readonly string MiniMap = "MiniMap";
	public static readonly string TempleSkill = "TempleSkill";
	public static readonly string HallOfKing = "HallOfKing";
	public static readonly string PitRank = "PitRank";
	public static readonly string PitGoBack = "PitGoBack";
	public static readonly string ChestLibrary = "ChestLibrary";
	public static readonly string PersonalChest = "PersonalChest";
	public static readonly string AllianceWarBrife = "AllianceWarBrife";
	public static readonly string PrestigeReturn = "PrestigeReturn";
	public static readonly string PrestigeCallback = "PrestigeCallback";
	public static readonly string Quest = "Quest";
	public static readonly string Alliance = "Alliance";
	public static readonly string Mail = "Mail";
	public static readonly string Talent = "Talent";

	/// <summary>
	/// Ends in an underscore like the prefixes above, so on its own it is not a complete area id;
	/// the three fields after it are complete ids.
	/// </summary>
	public static readonly string IAPRecommendPackagePrefix = "IAPRecommendPackage_";
	public static readonly string IAPStoreCityAdd = "IAPStore_CityAdd";
	public static readonly string IAPDailyRecharge = "IAPDailyRecharge";
	public static readonly string IAPAnniversary = "IAPAnniversary";
	public static readonly string IapRebate = "IapRebate";

	public static readonly string AnniversaryTournament = "AnniversaryTournament";
	public static readonly string Rebate = "Rebate";
	public static readonly string Dice = "Dice";
	public static readonly string Lottery = "Lottery";
	public static readonly string FirstAnniversary = "FirstAnniversary";
	public static readonly string KingdomBuff = "KingdomBuff";
	public static readonly string Roulette = "Roulette";

	public static readonly string RebateByRecharge = "RebateByRecharge";

	public static readonly string GroupQuest = "GroupQuest";

	public static readonly string TwoYears = "TwoYears";

	public static readonly string QuickSearchMonster = "QuickSearchMonster";

	public static readonly string SearchCoordinate = "QuickSearchMonster";

	public static readonly string SummonDragonPhantom_Lair = "SummonDragonPhantom_Lair";

	public static readonly string SummonDragonPhantom_March = "SummonDragonPhantom_March";

	public static readonly string SummonDragonPhantom_Mail = "SummonDragonPhantom_Mail";

	public static readonly string PeaknessBattle = "PeaknessBattle";

	public static readonly string DestinySeal = "DestinySeal";

	public static readonly string KingsBattle = "KingsBattle";

	public static readonly string TimeLimitGoal = "TimeLimitGoal";

	public static readonly string OperationActivity = "OperationActivity";

	public static readonly string SmithBlessing = "SmithBlessing";

	public static readonly string DestinySealGetMoreFromIap = "DestinySealGetMoreFromIap";

	public static readonly string DestinySealPlayGetMoreFromIap = "DestinySealPlayGetMoreFromIap";

	public static readonly string DailyPackageFromSubscription = "DailyPackageFromSubscription";

	public static readonly string SubscriptionFromDailyPackage = "SubscriptionFromDailyPackage";

	public static readonly string KingdomHospitalHealByPurchase = "KingdomHospitalHealByPurchase";

	public static readonly string OpenMerlinPackageFromRecommend = "OpenMerlinPackageFromRecommend";

	public static readonly string ButtonActiveMonthCard = "ButtonActiveMonthCard";

	public static readonly string ButtonDelayMothCard = "ButtonDelayMothCard";

	/// <summary>
	/// Ends in an underscore like the prefix fields, even though its name lacks Prefix.
	/// </summary>
	public static readonly string TutorialHelper = "TutorialHelper_";
}
