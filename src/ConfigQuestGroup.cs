/*
 * Holds quest group rows and the rewards, dialogues, texts and rank label built from them.
 * ConfigQuestGroup passes the raw table to ConfigParse.Parse with "ID" as the key field and keeps
 * the two dictionaries it returns, one keyed by string ID and one by internal id. GetRewards
 * flattens a group's Reward into QuestReward objects, then appends the alliance fund, honour,
 * valor coin and sacrifice crystal amounts that are above zero.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;

public class QuestGroupInfo
{
    public long internalId;
    [Config(Name = "id")]
    public string ID;
    [Config(Name = "Rewards", CustomParse = true, CustomType = typeof(Reward))]
    public Reward Rewards;
    [Config(Name = "loc_name_id")]
    public string loc_name_id;
    [Config(Name = "desc")]
    public string Desc;
    [Config(Name = "sacrifice_crystal_price")]
    public long SacrificeCrystal;
    [Config(Name = "valor_coin_price")]
    public long ValorCoin;
    [Config(Name = "fund")]
    public long Fund;
    [Config(Name = "honor")]
    public long Honor;
    [Config(Name = "dialogue_id_1")]
    public long Dialogue1;
    [Config(Name = "dialogue_id_2")]
    public long Dialogue2;
    [Config(Name = "dialogue_id_3")]
    public long Dialogue3;
    [Config(Name = "end_background_image")]
    public string EndBackgroundImage;
    [Config(Name = "end_description")]
    public string EndDescription;
    [Config(Name = "end_background_image_new")]
    public string EndBackgroundImageNew;
    [Config(Name = "end_description_new")]
    public string EndDescriptionNew;
    [Config(Name = "action_param")]
    public string animationParam;
    [Config(Name = "unlock")]
    public string UnLockId;
    [Config(Name = "rank")]
    public long Rank;


    public string EndBackgroundImagePath
    {
        get { return "Texture/STATIC_TEXTURE/" + EndBackgroundImage; }
    }

    public string EndBackgroundImagePathNew
    {
        get { return "Texture/STATIC_TEXTURE/" + EndBackgroundImageNew; }
    }

    public string[] AnimationParams
    {
        get
        {
            if (animationParam != null)
            {
                return animationParam.Split(',');
            }
            return new string[0];
        }
    }


    /// <summary>
    /// Up to three ids in slot order 1, 2, 3, leaving out slots at 0 or below: 12, 0, 40 gives [12,
    /// 40].
    /// </summary>
    public List<long> GetDialogues()
    {
        List<long> result = new List<long>();

        if (Dialogue1 > 0) result.Add(Dialogue1);
        if (Dialogue2 > 0) result.Add(Dialogue2);
        if (Dialogue3 > 0) result.Add(Dialogue3);
        return result;
    }
    public string LocalDesc
    {
        get
        {
            // An empty or null Desc returns string.Empty without calling Utils.XLAT.
            if (!string.IsNullOrEmpty(Desc))
            {
                return Utils.XLAT(Desc);
            }
            return string.Empty;
        }
    }
    
    public string LocEndDesc
    {
        get { return Utils.XLAT(EndDescription); }
    }

    public string LocEndDescNew
    {
        get { return Utils.XLAT(EndDescriptionNew); }
    }

    public string LocalName
    {
        get { return Utils.XLAT(loc_name_id); }
    }

    public string RankDesc
    {
        get
        {
            string rankStr = string.Empty;
            // Rank is cast from long to int, then shifted down by 5 once if above 5: Rank 7 gives
            // 2, Rank 3 stays 3, Rank 12 gives 7. The result becomes a Roman numeral passed to
            // Utils.XLAT with the quest_first_badge_name key.
            int tmpRank = (int)Rank;

            if (tmpRank > 5)
            {
                tmpRank -= 5;
            }

            rankStr = Utils.GetRomaNumeralsBelowTen(tmpRank);
            rankStr = Utils.XLAT("quest_first_badge_name", 0, rankStr);
            return rankStr;
        }
    }

    /// <summary>
    /// Result order: sorted Reward pairs as ConsumableReward first, then fund, honour, valor coin
    /// and sacrifice crystal, each only when above zero.
    /// </summary>
    public List<QuestReward> GetRewards()
    {
        List<QuestReward> res = new List<QuestReward>();
        List<Reward.RewardsValuePair> rList = this.Rewards.GetRewardsBySort();
        for (int i = 0; i < rList.Count; i++)
        {
            Reward.RewardsValuePair rv = rList[i];
            ConsumableReward cr = new ConsumableReward(rv.internalID, rv.value);
            res.Add(cr);
        }
        if (Fund > 0)
        {
            // Fund and Honor are cast from long to int for their reward types; ValorCoin and
            // SacrificeCrystal are passed as long.
            AllianceFundReward gr = new AllianceFundReward((int)Fund);
            res.Add(gr);
        }
        if (Honor > 0)
        {
            AllianceHonourReward ahr = new AllianceHonourReward((int)Honor);
            res.Add(ahr);
        }

        if (ValorCoin > 0)
        {
            ValorCoinReward vcr = new ValorCoinReward(ValorCoin);
            res.Add(vcr);
        }
        if (SacrificeCrystal > 0)
        {
            SacrificeCrystalReward scr = new SacrificeCrystalReward(SacrificeCrystal);
            res.Add(scr);
        }
        return res;
    }
}

public class ConfigQuestGroup
{
    private Dictionary<string, QuestGroupInfo> datas;
    private Dictionary<long, QuestGroupInfo> dicByInternalId;
    private ConfigParse parse = new ConfigParse();

    public void BuildDB(System.Object res)
    {
        // datas and dicByInternalId are both replaced through the out arguments on each call.
        parse.Parse<QuestGroupInfo, string>(res as Hashtable, "ID", out datas, out dicByInternalId);
    }

    public QuestGroupInfo GetData(long internalId)
    {
        if (dicByInternalId.ContainsKey(internalId))
        {
            return dicByInternalId[internalId];
        }
        return null;
    }

    /// <summary>
    /// Linear scan returning the first group whose UnLockId equals the argument, or null; with
    /// several matches, the winner follows Dictionary order.
    /// </summary>
    public QuestGroupInfo GetDataByUnlock(string unlock)
    {
        foreach (var item in datas)
        {
            if (item.Value.UnLockId == unlock)
            {
                return item.Value;
            }
        }
        return null;
    }

    public QuestGroupInfo GetData(string id)
    {
        if (datas.ContainsKey(id))
        {
            return datas[id];
        }
        return null;
    }

    public void Clear()
    {
        if (datas != null)
        {
            datas.Clear();
            // Both dictionaries are set to null, so BuildDB must run again before any GetData or
            // GetDataByUnlock call.
            datas = null;
        }
        if (dicByInternalId != null)
        {
            dicByInternalId.Clear();
            dicByInternalId = null;
        }

    }
}
