/*
 * Describes alliance research (tech) rows and tier rows. AllianceTechInfo maps its columns,
 * including two columns read by a custom parse function, and adds derived texture paths and
 * localized texts. GetExp reads per-index experience values from the exps array, but returns
 * TotalExp for any index above maxExpIndex. AllianceTechTier holds each tier's alliance level
 * requirement, its donation values per resource, and the rewards it grants.
 */
using System;
using System.Collections.Generic;

public class AllianceTechInfo
{
    public long internalId;
    [Config(Name = "id")]
    public string ID;
    [Config(Name = "research_type")]
    public string ResearchType;
    [Config(Name = "tier")]
    public int TierId;
    [Config(Name = "tier_index")]
    public int TierIndex;
    [Config(Name = "row")]
    public int Index;
    [Config(Name = "loc_research_name_id")]
    public string LocNameId;
    [Config(Name = "loc_research_description_id")]
    public string LocDescriptionId;
    [Config(Name = "image")]
    public string Image;
    [Config(Name = "level")]
    public int Level;
    [Config(Name = "exp1")]
    public int Exp1;
    [Config(Name = "exp2")]
    public int Exp2;
    [Config(Name = "exp3")]
    public int Exp3;
    [Config(Name = "exp4")]
    public int Exp4;
    [Config(Name = "exp5")]
    public int Exp5;
    /// <summary>
    /// The array has six slots, indices 0 through 5. Valid GetExp indices at or below maxExpIndex
    /// must stay inside that range.
    /// </summary>
    public int[] exps = new int[5 + 1];
    public int maxExpIndex;
    public int TotalExp;
    [Config(Name = "duration")]
    public float Duration;
    /// <summary>
    /// Requirements and Benefits are both read through the same custom parse key. The example on
    /// Benefits shows "id,value" pairs separated by semicolons.
    /// </summary>
    [Config(Name = "Requirements", CustomParse = true, ParseFuncKey = "ParseBenfits")]
    public Dictionary<int, float> Requirements;
    [Config(Name = "Benefits", CustomParse = true, ParseFuncKey = "ParseBenfits")]
    public Dictionary<int, float> Benefits;//4,0.05;5,0.05;6,0.10;
    [Config(Name = "init_resource")]
    public string InitResources;
    [Config(Name = "change_chance")]
    public float ChangeChance;
    [Config(Name = "change_silver_chance")]
    public float ChangeSilverChance;
    [Config(Name = "change_wood_chance")]
    public float ChangeWoodChance;
    [Config(Name = "change_food_chance")]
    public float ChangeFoodChance;
    [Config(Name = "change_ore_chance")]
    public float ChangeOreChance;
    /// <summary>
    /// Indices above maxExpIndex return TotalExp; any other index returns its own exp value.
    /// </summary>
    public int GetExp(int index)
    {
        // For example, with maxExpIndex 3, GetExp(4) returns TotalExp and GetExp(2) returns
        // exps[2]. A negative index reaches the array and throws IndexOutOfRangeException.
        if (index > maxExpIndex)
        {
            return TotalExp;
        }
        return exps[index];
    }
    public string ImagePath
    {
        get
        {
            // For example, Image "t1" becomes "Texture/ResearchIcons/t1".
            return string.Format("Texture/ResearchIcons/{0}", Image);
        }
    }

    public string LocName
    {
        get
        {
            // Both localized texts are looked up again on every read, using the row's name and
            // description ids.
            return I2.Loc.ScriptLocalization.Get(LocNameId);
        }
    }

    public string LocDescription
    {
        get
        {
            return I2.Loc.ScriptLocalization.Get(LocDescriptionId);
        }
    }
}
public class AllianceTechTier
{
    public long internalId;
    [Config(Name = "id")]
    public string ID;
    [Config(Name = "tier")]
    public string Tier;
    /// <summary>
    /// ReqAllianceLevel is the alliance level this tier requires. The donate and reward values that
    /// follow are plain per-tier column values.
    /// </summary>
    [Config(Name = "req_alliance_level")]
    public int ReqAllianceLevel;
    [Config(Name = "donate_wood_value")]
    public int Donate_Wood_Value;
    [Config(Name = "donate_food_value")]
    public int Donate_Food_Value;
    [Config(Name = "donate_ore_value")]
    public int Donate_Ore_Value;
    [Config(Name = "donate_silver_value")]
    public int Donate_Silver_Value;
    [Config(Name = "donate_gold_value")]
    public int Donate_Gold_Value;
    [Config(Name = "reward_donation_value")]
    public int Reward_Donation_Value;
    [Config(Name = "reward_alliance_exp_value")]
    public int Reward_EXP_Value;
    [Config(Name = "reward_honor_value")]
    public int Reward_Honor_Value;
    [Config(Name = "reward_fund_value")]
    public int Reward_Fund_Value;
}
