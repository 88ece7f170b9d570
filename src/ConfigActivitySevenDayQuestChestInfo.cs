/// <summary>
/// One chest of the seven-day points bar: the points it needs, its order, and whether it is the
/// final chest.
/// </summary>
public class ConfigActivitySevenDayQuestChestInfo
{
	public long internalId;
	[Config(Name = "id")]
	public string ID;
	[Config(Name = "activity_group")]
	public long ActivityGroup;
	[Config(Name = "if_final_chest")]
	public bool IfFinalChest;
	[Config(Name = "activity_point_req")]
	public long ActivityPointReq;
	[Config(Name = "sequence")]
	public long Sequence;
	[Config(Name = "Rewards", CustomParse = true, CustomType = typeof(Reward))]
	public Reward Rewards;
}
