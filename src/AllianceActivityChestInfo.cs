/*
 * Describes the chest reward ladder for one alliance level: six score thresholds paired with six
 * chest values, exposed as lazily built arrays that GetAllChestCanGet walks to find the chest a
 * score earns.
 */
using UnityEngine;

/// <summary>
/// 联盟活动宝箱Info
/// </summary>
public class AllianceActivityChestInfo
{
    public long internalId;
    [Config(Name = "id")]
    public string ID;
    [Config(Name = "alliance_level")]
    public int AllianceLevel;
    [Config(Name = "chest_id")]
    public int ChestId;

    [Config(Name = "req_score_1")]
    public int ReqScore1;
    [Config(Name = "chest_value_1")]
    public int ChestValue1;

    [Config(Name = "req_score_2")]
    public int ReqScore2;
    [Config(Name = "chest_value_2")]
    public int ChestValue2;

    [Config(Name = "req_score_3")]
    public int ReqScore3;
    [Config(Name = "chest_value_3")]
    public int ChestValue3;

    [Config(Name = "req_score_4")]
    public int ReqScore4;
    [Config(Name = "chest_value_4")]
    public int ChestValue4;

    [Config(Name = "req_score_5")]
    public int ReqScore5;
    [Config(Name = "chest_value_5")]
    public int ChestValue5;

    [Config(Name = "req_score_6")]
    public int ReqScore6;
    [Config(Name = "chest_value_6")]
    public int ChestValue6;


    private int[] _allRequireScore;
    /// <summary>
    /// Built on first read from the six ReqScore fields and then reused, so later changes to those
    /// fields are not reflected in it; AllChestValue caches the same way.
    /// </summary>
    public int[] AllRequireScore
    {
        get
        {
            if (_allRequireScore == null)
            {
                _allRequireScore = new int[] { ReqScore1, ReqScore2, ReqScore3, ReqScore4, ReqScore5, ReqScore6 };
            }
            return _allRequireScore;
        }
    }
    private int[] _allChestValue;
    public int[] AllChestValue
    {
        get
        {
            if (_allChestValue == null)
            {
                _allChestValue = new int[] { ChestValue1, ChestValue2, ChestValue3, ChestValue4, ChestValue5, ChestValue6 };
            }
            return _allChestValue;
        }
    }

    /// <summary>
    /// Takes the sixth threshold as the maximum, which holds only when the thresholds rise in
    /// order.
    /// </summary>
    public int MaxRequireScore
    {
        get
        {
            return AllRequireScore[AllRequireScore.Length - 1];
        }
    }


    /// <summary>
    /// Walks the thresholds in order and keeps the chest value of the last one reached, stopping at
    /// the first miss, so the result is one step's value, not a sum. With thresholds 10, 20, 30 and
    /// onward and score 25, steps 1 and 2 pass and step 3 fails, giving ChestValue2; a score below
    /// ReqScore1 gives 0.
    /// </summary>
    public int GetAllChestCanGet(int score)
    {
        var chest = 0;
        for (var i = 0; i < AllRequireScore.Length; i++)
        {
            if (score >= AllRequireScore[i])
            {
                chest = AllChestValue[i];
            }
            else
            {
                break;
            }
        }
        return chest;
    }
}
