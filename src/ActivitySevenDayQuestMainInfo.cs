/*
 * Holds one seven-day quest row read from config, and builds its display text by localizing
 * Description, filling it with comma-separated Params when any are given.
 */
using System;
using UnityEngine;

public class ActivitySevenDayQuestMainInfo
{
	public long internalId;
	[Config(Name = "id")]
	public string ID;
	[Config(Name = "tab")]
	public long Tab;
	[Config(Name = "sequence")]
	public int Sequence;
	[Config(Name = "if_special")]
	public bool IfSpecial;
    [Config(Name = "goto")]
    public long Goto;
    [Config(Name = "description")]
	public string Description;
	[Config(Name = "param")]
	public string Params;
	[Config(Name = "Rewards", CustomParse = true, CustomType = typeof(Reward))]
	public Reward Rewards;
	[Config(Name = "reward_honor_point")]
	public long RewardHonorPoint;
	[Config(Name = "payment_param")]
	public string PaymentParam = string.Empty;

	/// <summary>
	/// With Params "5,10" the key is resolved with the two arguments "5" and "10"; a null or empty
	/// Params skips splitting and only translates Description.
	/// </summary>
	public string LocDescription()
	{
		if (string.IsNullOrEmpty(Params))
			return Utils.XLAT(Description);
		else
			return I2.Loc.ScriptLocalization.GetWithMultyContents(Description, true, Params.Split(','));
	}
}
