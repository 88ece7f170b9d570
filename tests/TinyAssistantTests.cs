using System;
using System.IO;
using Player;
using Xunit;

public class TinyAssistantTests
{
    static void Play(Action<string> edit, Action<Host> run)
    {
        string data = Path.Combine(Path.GetTempPath(), "assistant-tests-" + Guid.NewGuid().ToString("N"), "data");
        TestData.CopyServerData(data);
        edit(data);
        Host host = new Host(Path.Combine(Path.GetDirectoryName(data), "persistent"));
        try
        {
            host.StartServer(data);
            host.Boot();
            host.Wait(5);
            run(host);
            Assert.Empty(UnityEngine.EngineLoop.Exceptions);
        }
        finally
        {
            TinyAssistantProxy.Instance.Reset();
            host.Shutdown();
        }
    }

    [Fact]
    public void KnightHallGuidePointsAtEachTargetAndEndsOnItsLastClick()
    {
        Play(data =>
        {
            string init = Path.Combine(data, "replies", "init.json");
            System.Collections.Hashtable reply = (System.Collections.Hashtable)Utils.Json2Object(File.ReadAllText(init), true);
            ((System.Collections.Hashtable)reply["data"]).Remove("dragon_knight");
            File.WriteAllText(init, Utils.Object2Json(reply));
            DB.DBManager.inst.DB_DragonKnight.Datas.Clear();
        }, host =>
        {
            host.Run("click mDragonKnight");
            Assert.Equal("Your knights hall is ready, my lord. Summon your dragon knight there!", Host.Find("NpcDialogPopup(Clone)/left/content").GetComponent<UILabel>().text);
            host.Run("click arrow");
            host.Wait(1);
            Assert.NotNull(Host.Find("mDragonKnight/Hint(Clone)"));
            host.Run("click mDragonKnight");
            host.Wait(1.5f);
            Assert.Null(Host.Find("NpcDialogPopup(Clone)"));
            Assert.NotNull(Host.Find("dk_detail/Hint(Clone)"));
            Assert.True(TinyAssistantProxy.Instance.IsRunning());
            host.Run("click dk_detail");
            Assert.False(TinyAssistantProxy.Instance.IsRunning());
            Assert.Null(Host.Find("Hint(Clone)"));
        });
    }

    [Fact]
    public void AssistantQueuesOnlyTypesWithATaskAndResetEmptiesTheQueue()
    {
        TinyAssistantProxy proxy = TinyAssistantProxy.Instance;
        proxy.AddTask(TinyAssistantProxy.AssistantType.None);
        proxy.AddTask(TinyAssistantProxy.AssistantType.UI_POPUP_ELEMENTS, "SpeedUpPopup", "Use_Btn_Green_Large_1000");
        Assert.False(proxy.IsRunning());
        proxy.AddTask(TinyAssistantProxy.AssistantType.NPC_DIALOG, "dragon_knight_tutorial_1");
        Assert.True(proxy.IsRunning());
        proxy.Reset();
        Assert.False(proxy.IsRunning());
    }

    [Fact]
    public void AnUpgradeThatStartsAJobOpensTheSpeedUpGuide()
    {
        Play(data => File.WriteAllText(Path.Combine(data, "replies", "City_collectResource.json"), "{\"ok\":1,\"data\":{\"job\":[{\"job_id\":8101,\"start_time\":1764990000,\"end_time\":1893456000}],\"city_map\":[{\"building_id\":3001,\"job_id\":8101}]}}"), host =>
        {
            host.Run("click closeButton");
            host.Run("click farm_101");
            host.Run("fingerup");
            host.Wait(1);
            Assert.Equal("This will take a while, my lord. Speed it up!", Host.Find("NpcDialogPopup(Clone)/left/content").GetComponent<UILabel>().text);
            Assert.True(TinyAssistantProxy.Instance.IsRunning());
        });
    }
}
