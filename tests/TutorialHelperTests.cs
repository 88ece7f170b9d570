/*
 * Boots a host on default server data with an empty persistent folder, adds the tutorial helper's
 * tab view, category view and content rows under the 2D UI camera, and checks their text through
 * Dump. The tab view's click event gives the tab that the category view is then shown for. A
 * content row's advice depends on the player's state, so the test changes every building's state
 * and fills the row again to see the advice drop out.
 */
using System;
using System.IO;
using Player;
using UnityEngine;
using Xunit;

public class TutorialHelperTests
{
    static T Add<T>(string prefab) where T : Component
    {
        // Loads the prefab from Resources and adds it as a child of ui2DCamera, so Dump and Find
        // reach it under the UI root.
        return NGUITools.AddChild(UI.UIManager.inst.ui2DCamera.gameObject, Resources.Load<GameObject>(prefab)).GetComponent<T>();
    }

    [Fact]
    public void HelperShowsTabsCategoriesAndTheAdviceThePlayersStateCallsFor()
    {
        Host host = new Host(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "helper-tests-" + Guid.NewGuid().ToString("N"))).FullName);
        try
        {
            host.StartServer();
            host.Boot();
            host.Wait(5);
            TutorialHelperTabView tabs = Add<TutorialHelperTabView>("TutorialHelper/TabView");
            AssistantTypeInfo picked = null;
            // picked is filled only through this event, so Show must raise it for a tab; otherwise
            // picked.internalId on the next line throws.
            tabs.OnTabSlotClicked += type => picked = type;
            tabs.Show();
            TutorialHelperCategoryView categories = Add<TutorialHelperCategoryView>("TutorialHelper/CategoryView");
            categories.Show(picked.internalId);
            TutorialHelperContentSlot build = Add<TutorialHelperContentSlot>("TutorialHelper/ContentSlot");
            build.name = "buildRow";
            build.SetData(101, true);
            TutorialHelperContentSlot research = Add<TutorialHelperContentSlot>("TutorialHelper/ContentSlot");
            research.name = "researchRow";
            research.SetData(102);
            Assert.Equal("Development", picked.LocName);
            Assert.Contains("Battle", host.Dump("TabView(Clone)"));
            string shown = host.Dump("CategoryView(Clone)");
            // Economy must come before Building in the dump, and the Alliance war category must
            // not appear.
            Assert.True(shown.IndexOf("Economy") < shown.IndexOf("Building"));
            Assert.DoesNotContain("Alliance war", shown);
            shown = host.Dump(build.name);
            Assert.Contains("Your builder is idle", shown);
            Assert.Contains("Collect the resources", shown);
            Assert.DoesNotContain("research", shown);
            Assert.DoesNotContain("walls", shown);
            Assert.DoesNotContain("package", shown);
            Assert.Contains("Build a university to research", host.Dump(research.name));
            // Marking every building mInBuilding only shows up after SetData runs again, and the
            // idle-builder advice must then be gone.
            CityManager.inst.buildings.ForEach(building => building.mInBuilding = true);
            build.SetData(101, true);
            Assert.DoesNotContain("Your builder is idle", host.Dump(build.name));
            Assert.Empty(EngineLoop.Exceptions);
        }
        finally
        {
            host.Shutdown();
        }
    }
}
