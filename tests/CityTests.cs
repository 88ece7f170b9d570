/*
 * Drives the city scene end to end against a local stub server. Each test boots its own Host on
 * fresh temp folders from the copied server data, and may first rewrite the login reply. It then
 * acts through host commands ("click", "link", "fingerup"), applied server updates and direct
 * calls. Finally it checks scene dumps, game state and the requests posted to the server. Run
 * wraps every check so that logged engine exceptions fail the test and the host is always shut
 * down, and Asked records which screens the code tries to load.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DB;
using Player;
using UI;
using UnityEngine;
using Xunit;

public class CityTests
{
    /// <summary>
    /// Each call makes a new parent folder from a fresh GUID, so two calls with the same name never
    /// share a directory and no test sees another's files.
    /// </summary>
    static string Temp(string name)
    {
        return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "city-tests-" + Guid.NewGuid().ToString("N"), name)).FullName;
    }

    // The server data of the README's start; edit(text of init.json) gives the login reply of the test.
    static Host Boot(Func<string, string> edit = null, float seconds = 5f)
    {
        string data = Temp("data");
        TestData.CopyServerData(data);
        // The edit is applied to the file in this fresh data folder before the host starts, so the
        // login already reads the edited text.
        string init = Path.Combine(data, "replies", "init.json");
        if (edit != null)
        {
            File.WriteAllText(init, edit(File.ReadAllText(init)));
        }
        Host host = new Host(Temp("persistent"));
        host.StartServer(data);
        // Boot starts the login, and Wait then lets the given seconds of game time pass so loading
        // can finish; with seconds 0 the host returns while the city is still loading.
        host.Boot();
        host.Wait(seconds);
        return host;
    }

    /// <summary>
    /// The check runs before the exception list is asserted empty, so a failing assertion in check
    /// reports itself; the finally block shuts the host down even when an assertion throws.
    /// </summary>
    static void Run(Host host, Action check)
    {
        try
        {
            check();
            Assert.Empty(EngineLoop.Exceptions);
        }
        finally
        {
            host.Shutdown();
        }
    }

    // The screens asked for while act runs: none is in this code, so each is a missing asset.
    static List<string> Asked(Action act)
    {
        List<string> asked = new List<string>();
        Application.LogCallback log = (text, stack, type) =>
        {
            // Only messages with this exact prefix count, and the rest of the text is kept as the
            // asset path, for example "Sign/SignPopup".
            if (text.StartsWith("Resources.Load: no asset at "))
            {
                asked.Add(text.Substring("Resources.Load: no asset at ".Length));
            }
        };
        Application.logMessageReceived += log;
        try
        {
            act();
        }
        finally
        {
            // The handler is removed in finally so that, even when act throws, it never collects
            // log lines from later tests.
            Application.logMessageReceived -= log;
        }
        return asked;
    }

    static Vector3 At(string path)
    {
        return Host.Find(path).transform.position;
    }

    static void Apply(string json)
    {
        // The JSON is handed to RequestManager as a parsed Hashtable, the same shape a server
        // reply takes, with no network round trip.
        RequestManager.inst.Apply((System.Collections.Hashtable)Utils.Json2Object(json, true));
    }

    static string Link(string classname, string content)
    {
        // Content is embedded as a JSON string: backslashes are doubled first and quotes escaped
        // second, since the reverse order would double the backslashes just added for quotes;
        // {"id":3006} becomes {\"id\":3006}.
        return "{\"classname\":\"" + classname + "\",\"content\":\"" + content.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"}";
    }

    [Fact]
    public void TheStartEndsInTheCityWithEachBuildingOnItsSlotAndTheHud()
    {
        List<string> asked = null;
        Host host = null;
        // Boot runs inside Asked so screens requested during the login itself are captured; host
        // is assigned inside the lambda, which is why it starts as null.
        asked = Asked(() => host = Boot());
        Run(host, () =>
        {
            Assert.True(CitadelSystem.inst.Initialized);
            Assert.False(UIManager.inst.splashScreen.gameObject.activeSelf);
            string map = host.Dump("CityMap");
            foreach (string building in new[] { "stronghold_4", "walls_5", "watchtower_10", "dragon_lair_12", "farm_101", "lumber_mill_102", "barracks_7" })
            {
                Assert.Contains(building, map);
            }
            Assert.Contains("mFoodValue  text=\"12000\"", host.Dump("PublicHUD(Clone)"));
            Assert.Equal("bgm_city2", AudioManager.Instance.CurrentBGM);
            // Single means the reward request for this cdkey is posted exactly once during the
            // whole start.
            Assert.Single(Host.Server.Posts, r => r.Contains("player:getCdkeyReward") && r.Contains("\"cdkey\":\"WELCOME2025\""));
            Assert.Equal(new[] { "Sign/SignPopup" }, asked);
        });
    }

    [Fact]
    public void AfterALogoutTheCityComesBackAndAsksForItsLoginPopupsOnce()
    {
        Host host = Boot();
        Run(host, () =>
        {
            // After the logout and six seconds of relogin, exactly one screen is asked for, so the
            // popup chain runs once and not once per login.
            Assert.Single(Asked(() =>
            {
                AccountManager.Instance.LogoutNow();
                host.Wait(6f);
            }));
            Assert.True(CitadelSystem.inst.Initialized);
        });
    }

    [Fact]
    public void ATappedBuildingOpensItsTouchCircleAndTheMapOrAnEmptyPlotClosesIt()
    {
        Host host = Boot();
        Run(host, () =>
        {
            host.Run("click barracks_7");
            string circle = host.Dump("CityTouchCircle(Clone)");
            Assert.Contains("titleLabel  text=\"Barracks 6\"", circle);
            // The circle's buttons are compared in child order under its grid.
            Assert.Equal(new[] { "info", "upgrade", "train" }, Host.Find("CityTouchCircle(Clone)/grid").transform.Cast<Transform>().Select(t => t.name));
            Assert.Equal(new[] { "Barracks/TrainTroopDlg" }, Asked(() => host.Run("click train")));
            // Tapping the bare map closes the circle and also clears the selected building.
            host.Run("click CityMap");
            Assert.Null(Host.Find("CityTouchCircle(Clone)"));
            Assert.Null(BuildingController.mSelectedBuildingItem);
            Assert.Equal(new[] { "Construction/ConstructionSelectDlg" }, Asked(() => host.Run("click Plot8")));
        });
    }

    [Fact]
    public void TappedResourceBuildingsAreCollectedInOneRequestWhenTheFingerLifts()
    {
        Host host = Boot();
        Run(host, () =>
        {
            // A tapped resource building opens no circle; farm and lumber mill are queued and sent
            // together only on fingerup.
            host.Run("click farm_101");
            host.Run("click lumber_mill_102");
            Assert.Null(Host.Find("CityTouchCircle(Clone)"));
            host.Run("fingerup");
            host.Wait(1.2f);
            // Both building ids go in one request, in the order they were tapped.
            Assert.Single(Host.Server.Posts, r => r.Contains("City:collectResource") && r.Contains("\"building_ids\":[3005,3006]"));
            string flying = host.Dump("RewardsCollection(Clone)");
            // The flying rewards show the amounts from the collect reply, and the HUD wood value
            // is updated from the same reply.
            Assert.Contains("texture  texture=food\n    countLabel  text=\"x2780\"", flying);
            Assert.Contains("texture  texture=wood\n    countLabel  text=\"x2220\"", flying);
            Assert.Contains("mWoodValue  text=\"10220\"", host.Dump("PublicHUD(Clone)"));
            Assert.Empty(CitadelSystem.inst.CollectionList);
            // With its resources just collected, the farm now opens the circle when tapped instead
            // of queueing.
            host.Run("click farm_101");
            Assert.NotNull(Host.Find("CityTouchCircle(Clone)"));
            // After three more seconds the flying reward items are gone from RewardsCollection.
            host.Wait(3f);
            Assert.DoesNotContain("CollectedItem", host.Dump("RewardsCollection(Clone)"));
        });
    }

    [Fact]
    public void ALinkToABuildingFocusesAndHintsItAndALinkToADialogOpensIt()
    {
        Host host = Boot();
        Run(host, () =>
        {
            // The link content is itself a JSON string, hence the doubled escaping of its inner
            // quotes.
            host.Run("link {\"classname\":\"LPFocusBuilding\",\"content\":\"{\\\"buildingType\\\":\\\"barracks\\\",\\\"titleId\\\":\\\"id_train\\\"}\"}");
            host.Wait(4f);
            Assert.NotNull(Host.Find("barracks_7/Hint(Clone)"));
            Assert.Equal(new Vector2(600, 200), (Vector2)UIManager.inst.cityCamera.transform.position);
            host.Run("click barracks_7");
            // The titleId of the link marks the train button to show its effect, and tapping the
            // hinted building removes the hint.
            Assert.True(CityCircleBtnCollection.Instance.CircleBtnPair["train"].needEffect);
            Assert.Null(Host.Find("barracks_7/Hint(Clone)"));
            Assert.Equal(new[] { "Research/ResearchBaseDlg" }, Asked(() => host.Run("link {\"classname\":\"LPDialog\",\"content\":\"{\\\"dType\\\":\\\"Research/ResearchBaseDlg\\\"}\"}")));
        });
    }

    [Fact]
    public void TheWorldMapButtonLeavesTheCityAndTheCityButtonBringsItBack()
    {
        Host host = Boot();
        Run(host, () =>
        {
            // The same button toggles between the city and the world map; in PVP mode the city
            // objects are absent until the second press brings them back.
            host.Run("click mKingdomBtn");
            host.Wait(1f);
            Assert.Equal(GameEngine.GameMode.PVPMode, GameEngine.Instance.CurrentGameMode);
            Assert.True(GameEngine.IsReady());
            Assert.Null(Host.Find("CityMap"));
            Assert.Null(Host.Find("PART_CITY"));
            host.Run("click mKingdomBtn");
            host.Wait(1f);
            Assert.Equal(GameEngine.GameMode.CityMode, GameEngine.Instance.CurrentGameMode);
            Assert.True(GameEngine.IsReady());
            Assert.Contains("barracks_7", host.Dump("CityMap"));
            Assert.NotNull(Host.Find("PART_CITY"));
        });
    }

    [Fact]
    public void BuildingsStandOnTheSlotOfTheirTypeAndFollowTheCityMapTable()
    {
        Host host = Boot();
        Run(host, () =>
        {
            // The stronghold sits at the origin on slot 4, while other buildings take the position
            // of the plot with their slot id.
            Assert.Equal(Vector3.zero, At("stronghold_4"));
            Assert.Equal(4, CitadelSystem.inst.MStronghold.SlotID);
            Assert.Equal(CityPlotController.GetPlot(101).transform.position, At("farm_101"));
            // While a slot is occupied its plot object is not found in the scene.
            Assert.Null(Host.Find("Plot101"));
            // The update adds a university on slot 8, and two frames let it be placed on that
            // plot.
            Apply("{\"data\":{\"city_map\":[{\"building_id\":3010,\"city_id\":2001,\"type\":\"university\",\"slot_id\":8,\"level\":1}]}}");
            host.Frames(2);
            Assert.Equal(CityPlotController.GetPlot(8).transform.position, At("BuildingRoot/university_8"));
            Assert.Null(Host.Find("Plot8"));
            // A nonzero job_id shows the upgrade animation; job_id 0 with level 2 ends it and
            // updates the level label.
            Apply("{\"data\":{\"city_map\":[{\"building_id\":3010,\"job_id\":9}]}}");
            Assert.NotNull(Host.Find("university_8/upgradeAnim"));
            Apply("{\"data\":{\"city_map\":[{\"building_id\":3010,\"job_id\":0,\"level\":2}]}}");
            Assert.Null(Host.Find("university_8/upgradeAnim"));
            Assert.Contains("levelLabel  text=\"2\"", host.Dump("university_8"));
            // Removing the building brings Plot8 back after one frame.
            Apply("{\"remove\":{\"city_map\":[{\"building_id\":3010}]}}");
            host.Frames(1);
            Assert.Null(Host.Find("university_8"));
            Assert.NotNull(Host.Find("Plot8"));
        });
    }

    [Fact]
    public void TheCityCountsAsLoadedOnlyOnceEveryListedBuildingIsPlaced()
    {
        string sanctum = "{ \"building_id\": 3008, \"city_id\": 2001, \"type\": \"sanctum\", \"slot_id\": 9, \"level\": 1 },\n";
        // The sanctum row is inserted before the 3007 entry of the login reply, and seconds 0
        // returns before loading completes.
        Host host = Boot(init => init.Replace("{ \"building_id\": 3007", sanctum + "{ \"building_id\": 3007"), 0f);
        Run(host, () =>
        {
            while (UIManager.inst.splashScreen.gameObject.activeSelf)
            {
                host.Frames(1);
            }
            // Initialized turns true one frame after the splash screen closes, not in the same
            // frame.
            Assert.False(CitadelSystem.inst.Initialized);
            host.Frames(1);
            Assert.True(CitadelSystem.inst.Initialized);
            // The sanctum from the edited reply is not in the list and slot 9 keeps its plot,
            // while the count of building objects still matches the list.
            Assert.Equal(new[] { "PARADEGROUND", "stronghold", "walls", "watchtower", "dragon_lair", "farm", "lumber_mill", "barracks" }, CityManager.inst.buildings.Select(b => b.mType));
            Assert.Equal(CityManager.inst.buildings.Count, CitadelSystem.inst.GobBuildings.Count);
            Assert.NotNull(Host.Find("Plot9"));
        });
    }

    [Fact]
    public void TheLoginPopupChainAsksForTheFirstDueScreenOnly()
    {
        Host host = Boot();
        Run(host, () =>
        {
            CitadelSystem city = CitadelSystem.inst;
            // Each call asks only for the first screen that is due, and a screen once shown is not
            // asked again.
            Assert.Equal(new[] { "Sign/SignPopup" }, Asked(city.OpenSignInPopUp));
            // Setting sign_in_time to the current server time marks today's sign-in as done, so
            // the chain moves on to the activity screen.
            Apply("{\"data\":{\"stats\":[{\"name\":\"sign_in_time\",\"count\":" + NetServerTime.inst.ServerTimestamp + "}]}}");
            Assert.Equal(new[] { "Activity/ActivityMainDlg" }, Asked(city.OpenSignInPopUp));
            Assert.Equal(new[] { "IAP/MonthlySpecialStoreDlg" }, Asked(city.OpenSignInPopUp));
            Assert.Empty(Asked(city.OpenSignInPopUp));
            // A creation time 86400 seconds (one day) before now makes the seven-day event due.
            PlayerData.inst.userData.CTime = NetServerTime.inst.ServerTimestamp - 86400;
            Assert.Equal(new[] { "Activity/SevenDaysEventDlg" }, Asked(city.OpenSignInPopUp));
            Assert.Empty(Asked(city.OpenSignInPopUp));
            Assert.False(UIManager.inst.AutoOpen);
        });
    }

    [Fact]
    public void LinkerHubDispatchesALinkByItsClassName()
    {
        Host host = Boot();
        Run(host, () =>
        {
            // Runs one link, waits a frame, and returns the object the hint is attached to.
            Func<string, string, Transform> hint = (classname, content) =>
            {
                host.Run("link " + Link(classname, content));
                host.Frames(1);
                return Host.Find("Hint(Clone)").transform.parent;
            };
            Assert.Equal("Plot103", hint("LPFocusPlot", "{\"Zone\":1,\"buildingType\":\"mine\"}").name);
            Assert.Equal("lumber_mill_102", hint("LPFocusSpecificBuilding", "{\"id\":3006}").name);
            Assert.Equal("farm_101", hint("LPUpgrade", "{\"buildingType\":\"farm\",\"TarLvl\":7}").name);
            // An unknown class name changes nothing visible: the hint found is still the one on
            // farm_101.
            Assert.Equal("farm_101", hint("LPNothing", "{}").name);
            // A dialog link for the train dialog asks for no screen here; it hints empty Plot8
            // instead, and the hint's Para names stables.
            Assert.Empty(Asked(() => Assert.Equal("Plot8", hint("LPDialog", "{\"dType\":\"Barracks/TrainTroopDlg\",\"dParaClassName\":\"TrainTroopDlg+Parameter\",\"dPara\":\"{\\\"UnitID\\\":\\\"cavalry_t1\\\"}\"}").name)));
            Assert.Equal("stables", Host.Find("Plot8/Hint(Clone)").GetComponent<HintPrefab>().Para);
        });
    }

    [Fact]
    public void APlayerWhoseCityIsInAPitWorldGoesToThePit()
    {
        // World id 10001 replaces 12 in the login reply, and the kingdom button then enters
        // PitMode instead of PVPMode.
        Host host = Boot(init => init.Replace("\"current_world_id\": 12", "\"current_world_id\": 10001"));
        Run(host, () =>
        {
            host.Run("click mKingdomBtn");
            Assert.Equal(GameEngine.GameMode.PitMode, GameEngine.Instance.CurrentGameMode);
        });
    }

    [Fact]
    public void TheAnniversaryCalendarOpensItsPopupsAndTodaysClaimedSignInIsSkipped()
    {
        string anniversary = "\"super_login\": {\"super_log_in_anniversary_2\": {\"start_time\": 1764990000, \"end_time\": 1900000000, \"got\": [1]}},";
        List<string> asked = null;
        Host host = null;
        // The super_login entry with day 1 in got is spliced into the login reply; during the
        // start only the calendar-open popup is asked for.
        asked = Asked(() => host = Boot(init => init.Replace("\"opening\": 0,", "\"opening\": 0, " + anniversary)));
        Run(host, () =>
        {
            Assert.Equal(new[] { "SuperLogin/AnniversaryCalendarOpenPopup" }, asked);
            Assert.Equal(new[] { "Anniversary/ActivityCalendarDlg" }, Asked(CitadelSystem.inst.OpenSignInPopUp));
        });
    }

    [Fact]
    public void ALinkToAFullRuralAreaShowsTheWarningPopup()
    {
        // A mine on 103 and a farm on 104 are added to the login reply, and the test's name calls
        // this a full rural area.
        Host host = Boot(init => init.Replace("\"city_map\": [", "\"city_map\": [{\"building_id\":3008,\"city_id\":2001,\"type\":\"mine\",\"slot_id\":103,\"level\":1},{\"building_id\":3009,\"city_id\":2001,\"type\":\"farm\",\"slot_id\":104,\"level\":1},"));
        Run(host, () =>
        {
            // With no free plot, the link places no hint and shows the warning popup; its button
            // then empties the popup stack.
            host.Run("link " + Link("LPFocusPlot", "{\"Zone\":1,\"buildingType\":\"mine\"}"));
            host.Frames(1);
            Assert.Null(Host.Find("Hint(Clone)"));
            Assert.Equal("SingleButtonPopup(Clone)\n  title  text=\"WARNING\"\n  description  text=\"The rural area has no free plot left.\"\n  button\n", host.Dump("SingleButtonPopup(Clone)"));
            host.Run("click SingleButtonPopup(Clone)/button");
            Assert.Equal(0, UIManager.inst.popupStackCount);
            Apply("{\"remove\":{\"city_map\":[{\"building_id\":3008},{\"building_id\":3009}]}}");
        });
    }

    [Fact]
    public void AnotherSignInClaimedTodayLeavesTheAnniversarySignInPopup()
    {
        // The anniversary login has no claimed day, while another login has day 1 claimed.
        string logins = "\"super_login\": {\"super_log_in_anniversary_2\": {\"start_time\": 1764990000, \"end_time\": 1900000000, \"got\": []}, \"super_log_in_christmas\": {\"start_time\": 1764990000, \"end_time\": 1900000000, \"got\": [1]}},";
        Host host = Boot(init => init.Replace("\"opening\": 0,", "\"opening\": 0, " + logins));
        Run(host, () => Assert.Equal(new[] { "SuperLogin/SecondAnniversarySignPopup" }, Asked(CitadelSystem.inst.OpenSignInPopUp)));
    }
}
