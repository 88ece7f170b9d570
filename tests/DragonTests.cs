using System.Collections;
using DB;
using Xunit;

public class DragonTests
{
    static ArrayList Rows(params Hashtable[] rows)
    {
        return new ArrayList(rows);
    }

    [Fact]
    public void SkillQueriesAnswerFromThePlayersSkills()
    {
        ConfigManager.inst.DB_ConfigDragonSkillMain.BuildDB(new Hashtable
        {
            { "headers", new ArrayList { "group_id", "level", "can_learn" } },
            { "11", new ArrayList { 1, 1, 1 } },
            { "12", new ArrayList { 1, 2, 0 } },
            { "13", new ArrayList { 1, 3, 1 } },
            { "21", new ArrayList { 2, 1, 1 } }
        });
        DBManager.inst.DB_DragonSkill.UpdateDatas(Rows(new Hashtable { { "skill_id", 11L } }, new Hashtable { { "skill_id", 12L } }), 0);
        DragonController dc = new DragonController(new DragonAPI());
        Assert.Equal(1, dc.GetTopLevelofGroup(1));
        Assert.Equal(2, dc.GetTopLevelofGroup(1, true));
        Assert.Equal(2, dc.GetLearnedTopLevelSkillOfGroup(1).level);
        Assert.Null(dc.GetLearnedTopLevelSkillOfGroup(2));
        Assert.Equal(3, dc.GetTotalLevelofGroup(1));
    }

    [Theory]
    [InlineData(0, 0)]
    [InlineData(1, 1)]
    [InlineData(60, 1)]
    [InlineData(61, 2)]
    public void SpeedUpCostsAGoldAStartedMinute(long leftTime, int gold)
    {
        Assert.Equal(gold, ItemBag.CalculateCost(leftTime, 0, 1));
    }
}
