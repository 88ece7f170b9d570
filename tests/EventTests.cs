using System;
using System.Collections;
using System.IO;
using System.Linq;
using DB;
using Player;
using UI;
using UnityEngine;
using Xunit;

public class EventTests
{
    static string Temp(string name)
    {
        return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "event-tests-" + Guid.NewGuid().ToString("N"), name)).FullName;
    }

    static void Play(Action<string> prepare, Action<Host> run)
    {
        string source = Path.Combine(Resources.Root, "..", "stubs", "Server", "data");
        string data = Temp("data");
        foreach (string file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
        {
            string target = Path.Combine(data, Path.GetRelativePath(source, file));
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.Copy(file, target);
        }
        prepare(data);
        Host host = new Host(Temp("persistent"));
        host.StartServer(data);
        host.Boot();
        host.Wait(5f);
        try
        {
            run(host);
        }
        finally
        {
            UIManager.inst.CloseAllPopup();
            host.Shutdown();
        }
    }

    static void Reply(string data, string action, string json)
    {
        File.WriteAllText(Path.Combine(data, "replies", action.Replace(':', '_') + ".json"), json);
    }

    [Fact]
    public void DoomPlanLoadsAtStartAndCombinesAtTenFragments()
    {
        Play(data =>
        {
            Reply(data, "PlanDoom:getInfo", "{\"ok\":1,\"payload\":{\"progress\":10,\"status\":0}}");
            Reply(data, "PlanDoom:merge", "{\"ok\":1,\"payload\":{\"status\":1}}");
        }, host =>
        {
            Assert.Contains(Host.Server.Posts, p => p.Contains("PlanDoom:getInfo"));
            Assert.True(DoomPlanPayload.Instance.CanCombine());
            Assert.Equal(1f, DoomPlanPayload.Instance.GetProgressValue());
            DoomPlanPayload.Instance.CombineMap();
            host.Frames(3);
            Assert.False(DoomPlanPayload.Instance.CanCombine());
            Assert.Equal(DoomPlanPayload.DoomPlanData.COMBINE, DoomPlanPayload.Instance.GetCurrentStatus());
        });
    }

    [Fact]
    public void RelocationChecksStopAtTheFirstFailureInOrder()
    {
        Play(data => { }, host =>
        {
            ServerRelocationManager srm = ServerRelocationManager.Instance;
            UserData user = PlayerData.inst.userData;
            Func<string, bool> failsWith = term =>
            {
                UIManager.inst.CloseAllPopup();
                bool ok = srm.CheckRelocationConditions();
                host.Frames(1);
                return !ok && host.Dump().Contains(term);
            };
            Assert.True(failsWith("Relocation scroll"));
            ItemBag.Instance.Decode(new Hashtable { { "9001", 1L } });
            user.allianceId = 5;
            Assert.Equal(1, ItemBag.Instance.GetItemCount(ServerRelocationManager.RELOCATE_ITEM_NAME));
            Assert.True(failsWith("Leave your alliance"));
            user.allianceId = 0;
            user.world_id = PlayerData.inst.CityData.Location.K + 1;
            Assert.True(failsWith("your own kingdom"));
            user.world_id = PlayerData.inst.CityData.Location.K;
            DBManager.inst.DB_March.UpdateDatas(new ArrayList { new Hashtable { { "march_id", 1L }, { "owner_uid", PlayerData.inst.uid } } }, 0);
            Assert.True(failsWith("Recall all marches"));
            DBManager.inst.DB_March.RemoveDatas(new ArrayList { new Hashtable { { "march_id", 1L } } }, 0);
            user.RelocationInfo = new RelocationData { punishEndTime = NetServerTime.inst.ServerTimestamp + 60 };
            Assert.True(failsWith("on cooldown"));
            user.RelocationInfo.punishEndTime = 0;
            ActivityManager.Intance.OutRelocationData.StrongholdLevel = 99;
            Assert.True(failsWith("Stronghold above level"));
            ActivityManager.Intance.OutRelocationData.StrongholdLevel = 0;
            ActivityManager.Intance.OutRelocationData.MinRegisterDay = 1;
            user.CTime = NetServerTime.inst.ServerTimestamp;
            Assert.True(failsWith("Stronghold above level"));
            user.CTime = 0;
            user.AuctionHoldGoldDic = new Hashtable { { "1", 10L } };
            Assert.True(failsWith("held by an auction"));
            user.AuctionHoldGoldDic.Clear();
            Assert.True(srm.CheckRelocationConditions());
        });
    }
}
