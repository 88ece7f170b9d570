/*
 * Boots the game against a temporary copy of the server data with a dragon table added. It then
 * checks that ArmyUnitView_Dragon picks its model from the dragon's age, fades it in on Show and
 * swaps it for an icon at LOD1. Shutdown sits in finally so the host stops even when an assertion
 * fails.
 */
using System;
using System.IO;
using DB;
using Player;
using UnityEngine;
using Xunit;

public class ArmyUnitViewDragonTests
{
    [Fact]
    public void DragonLoadsTheModelOfItsAgeAndTurnsIntoAnIconAtLod1()
    {
        string data = Path.Combine(Path.GetTempPath(), "dragon-tests-" + Guid.NewGuid().ToString("N"));
        TestData.CopyServerData(data);
        // Row 12 has age 2, so level 12 below must load the dragon_2 model.
        File.WriteAllText(Path.Combine(data, "config", "dragon.json"), "{\"headers\":[\"id\",\"level\",\"age\",\"skill_slot\"],\"1\":[\"dragon_1\",1,1,1],\"12\":[\"dragon_12\",12,2,2]}");
        string version = Path.Combine(data, "version.json");
        // Listing dragon.json in version.json, next to an existing entry, is what makes boot
        // download the new table.
        File.WriteAllText(version, File.ReadAllText(version).Replace("\"npc_dialog.json\"", "\"dragon.json\": \"1\",\n        \"npc_dialog.json\""));
        Host host = new Host(Path.Combine(data, "persistent"));
        try
        {
            host.StartServer(data);
            host.Boot();
            host.Wait(5);
            ArmyUnitView_Dragon unit = UnityEngine.Object.Instantiate(Resources.Load<ArmyUnitView_Dragon>("Prefab/March/ArmyUnitView_Dragon"), new GameObject("army").transform);
            unit.Setup(new ArmyFormationData(), new ArmyUnitView.Param { dragonLevel = 12, marchData = new MarchData { marchId = 1 } });
            host.Frames(2);
            Transform model = unit.transform.Find("dragon_2(Clone)");
            // The model starts fully transparent, and Show must raise its alpha to 1 within half a
            // second.
            Assert.Equal(0f, model.GetComponent<SpriteRenderer>().material.color.a);
            Assert.False(unit.dragonicon.activeSelf);
            unit.Show();
            host.Wait(0.5f);
            Assert.Equal(1f, model.GetComponent<SpriteRenderer>().material.color.a);
            unit.SetLOD(ArmyView.LODLEVEL.LOD1);
            host.Frames(1);
            Assert.Null(unit.transform.Find("dragon_2(Clone)"));
            Assert.True(unit.dragonicon.activeSelf);
            Assert.True(unit.dragonicon.transform.Find("icon_dragon").gameObject.activeSelf);
            Assert.Empty(EngineLoop.Exceptions);
        }
        finally
        {
            host.Shutdown();
        }
    }
}
