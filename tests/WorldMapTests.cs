/*
 * Tests world map features on a Host-backed engine: march records and their troop views, army unit
 * animation, throne, tower and boss banners, mega defence requests, coordinate links and a render
 * queue helper. Most tests call World to build a fresh Host with a GameEngine, a UIManager, fixed
 * localization Terms and a fixed server time, then feed records through Data as JSON shaped for
 * DBManager.UpdateDatas. Players and Tile set up the shared users, alliances and map tiles that
 * the banner tests compare against. The mega defence test alone boots a full client against a
 * local server folder built by ServerData.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DB;
using I2.Loc;
using Player;
using UI;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class WorldMapTests
{
    /// <summary>
    /// Static and incremented per use, so each case gets a march id with no record left from
    /// another test.
    /// </summary>
    static long nextId = 9000;

    /// <summary>
    /// Localization terms replaced with known strings so assertions can compare text directly. The
    /// "{0}" in the contest term is filled with a countdown, as the throne state cases show.
    /// </summary>
    static readonly Dictionary<string, string> Terms = new Dictionary<string, string>
    {
        { "throne_challenge_status", "Challenge" },
        { "throne_protected_status", "Protected" },
        { "throne_invasion_defense_situation_name", "Invasion" },
        { "throne_invasion_competion_status", "Contest in {0}" },
        { "throne_invasion_other_occupy_open_name", "Occupied" },
        { "throne_invasion_repel_lift_description", "Repel" },
        { "march_mega_defense_in_progress_name", "Mega defence" },
        { "boss_dragon", "Dragon" },
        { "toast_chat_share_coordinates_invalid", "Invalid coordinates" },
        { "toast_mega_garrison_activated", "Mega garrison" },
        { "toast_building_mega_garrison_activated", "Your garrison is under mega defence" },
        { "toast_mega_defense_activated", "You lead this mega defence" }
    };

    static string Folder()
    {
        // Each call makes a new uniquely named folder, so no test sees files from another.
        string dir = Path.Combine(Path.GetTempPath(), "worldmap-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    static Host World(GameEngine.GameMode mode, string persistent = null)
    {
        // Without a folder argument, each world gets a fresh persistent folder.
        Host host = new Host(persistent ?? Folder());
        GameObject game = new GameObject("Game");
        game.AddComponent<Oscillator>();
        GameEngine engine = game.AddComponent<GameEngine>();
        // Unity appends "(Clone)" to instantiated names. Renaming restores the plain name.
        Object.Instantiate(Resources.Load<UIManager>("UIManager")).name = "UIManager";
        engine.CurrentGameMode = mode;
        ScriptLocalization.SetTerms(Terms);
        // A fixed server time makes every countdown below come out the same on each run.
        NetServerTime.inst.SetServerTime(1765000000);
        return host;
    }

    static void Data(string json)
    {
        // The second argument to UpdateDatas is always 0 in these tests.
        DBManager.inst.UpdateDatas((Hashtable)Utils.Json2Object(json, true), 0);
    }

    static T Part<T>(Component root, string name) where T : Component
    {
        // Searches inactive children too. First throws if no child has the name, and GetComponent
        // can still return null.
        return root.GetComponentsInChildren<Transform>(true).First(t => t.name == name).GetComponent<T>();
    }

    [Fact]
    public void MarchKeepsItsRecordBuildsItsMapViewAndCollectsItsRallysJoinedMarches()
    {
        World(GameEngine.GameMode.PVPMode);
        // The rally lists march 502 twice, for uids 8 and 10.
        Data("{\"march\":[{\"march_id\":501,\"owner_uid\":7,\"rally_id\":90,\"state\":\"marching\"}],\"rally\":[{\"rally_id\":90,\"slots_info_joined\":[{\"uid\":8,\"march_id\":502},{\"uid\":9,\"march_id\":503},{\"uid\":10,\"march_id\":502}]}]}");
        March.March march = new March.March(501);
        // Registering the march is what lets the final Dispose empty the march table.
        GameEngine.Instance.marchSystem.marches[501] = march;
        MarchViewControler view = march.troopsView;
        Assert.Same(DBManager.inst.DB_March.Get(501), march.marchData);
        // Duplicate joined march ids collapse to one, and first-seen order is kept: 502, 503.
        Assert.Equal(new long[] { 502, 503 }, march.rallyJoinMarchId);
        Assert.Same(view, PVPSystem.Instance.troopViewManager.GetTroopView(501));
        Assert.Same(march, view.owner);

        // Before RallyAttackDone, Dispose keeps the view and hands it the joined ids.
        march.Dispose();
        Assert.Same(view, march.troopsView);
        Assert.Equal(march.rallyJoinMarchId, view.rallyJoinMarchId);
        // After RallyAttackDone, Dispose releases the record and the view, unregisters the march,
        // and the view manager no longer returns the old view for 501.
        march.RallyAttackDone();
        march.Dispose();
        Assert.Null(march.marchData);
        Assert.Null(march.troopsView);
        Assert.Empty(GameEngine.Instance.marchSystem.marches);
        Assert.NotSame(view, PVPSystem.Instance.troopViewManager.GetTroopView(501));
    }

    [Theory]
    [InlineData("marching", GameEngine.GameMode.PVPMode, true)]
    [InlineData("marching", GameEngine.GameMode.CityMode, false)]
    [InlineData("gathering", GameEngine.GameMode.PVPMode, false)]
    public void AMarchHasAViewOnlyOnTheWorldOrPitMapAndOnlyWhileTravelling(string state, GameEngine.GameMode mode, bool hasView)
    {
        World(mode);
        long id = ++nextId;
        // Only the state varies between cases. The same id is reused for the update below.
        Data("{\"march\":[{\"march_id\":" + id + ",\"state\":\"" + state + "\"}]}");
        March.March march = new March.March(id);
        Assert.Equal(hasView, march.troopsView != null);

        Data("{\"march\":[{\"march_id\":" + id + ",\"state\":\"marching\"}]}");
        // After the record turns to marching, a view appears in every mode except the city.
        march.UpdateMarchData(DBManager.inst.DB_March.Get(id));
        Assert.Equal(mode != GameEngine.GameMode.CityMode, march.troopsView != null);
    }

    [Fact]
    public void ArmyUnitWalksTurnsAttacksWithItsMissileFadesOutOnHideAndDropsDetailWhenFar()
    {
        Host host = World(GameEngine.GameMode.PVPMode);
        Transform army = new GameObject("army").AddComponent<ArmyView>().transform;
        ArmyUnitView unit = Object.Instantiate(Resources.Load<ArmyUnitView>("Prefab/March/ArmyUnitView"), army);
        // A ranged formation with a default scale of 0.12 and an attack scale of 0.09.
        ArmyFormationData formation = new ArmyFormationData { type = MarchViewControler.TroopViewType.class_ranged, missileType = March.MarchSystem.MissileType.ranged, unitDefaultScale = 0.12f, unitAttackScale = 0.09f };
        unit.Setup(formation, new ArmyUnitView.Param { marchData = new MarchData { marchId = 601 } });
        unit.Show();
        unit.Move();
        unit.Rotate(new Vector3(1, 1, 0));
        Assert.False(unit.animator.GetBool("attack"));
        // A diagonal heading of (1,1) sets both animator directions to 1. The negative x scale of
        // -0.12 shows the sprite mirrored at the default scale.
        Assert.Equal(new[] { 1, 1 }, new[] { unit.animator.GetInteger("x"), unit.animator.GetInteger("y") });
        Assert.Equal(-0.12f, unit.transform.localScale.x, 3);

        // Attacking toward (1,0,0): within three seconds the unit has moved to nearly x = 1, and
        // march 601 has a ranged missile registered.
        unit.Attack(new Vector3(1, 0, 0), Vector3.zero);
        host.Wait(3f);
        Assert.InRange(unit.transform.localPosition.x, 0.97f, 1f);
        Assert.True(unit.animator.GetBool("attack"));
        Assert.Equal(March.MarchSystem.MissileType.ranged, GameEngine.Instance.marchSystem.missiles[601]);

        unit.Hide();
        // Half a second after Hide, the sprite alpha reaches 0.
        host.Wait(0.5f);
        Assert.Equal(0f, unit.GetComponent<SpriteRenderer>().color.a);
        // LOD1 stops the animator. LOD2 deactivates the whole unit.
        unit.SetLOD(ArmyView.LODLEVEL.LOD1);
        Assert.False(unit.animator.enabled);
        unit.SetLOD(ArmyView.LODLEVEL.LOD2);
        Assert.False(unit.gameObject.activeSelf);
        // The step loop recorded no exceptions during any of this.
        Assert.Empty(EngineLoop.Exceptions);
    }

    static TileData Tile(long k, long x, long y, TileType type, long owner, long alliance)
    {
        // Sets type, owner and alliance on the tile at the given kingdom and position and returns
        // it. Tests then change fields such as SuperDefend on that object.
        TileData tile = PVPMapData.MapData.GetReferenceAt(new Coordinate(k, x, y));
        tile.TileType = type;
        tile.OwnerID = owner;
        tile.AllianceID = alliance;
        return tile;
    }

    static void Players(long myAlliance)
    {
        // Uid 11 is the local player, whose alliance is the argument. Uid 12 shares alliance 21.
        // Uid 13 belongs to alliance 22 and has home world 6 while in world 5. Uid 14 belongs to
        // alliance 22 in world 5. Alliance 21 has acronym KOA and symbol 3, and alliance 22 has
        // MOR and symbol 4.
        Data("{\"user\":[{\"uid\":11,\"name\":\"Arthur\",\"world_id\":5,\"current_world_id\":5,\"alliance_id\":" + myAlliance + "},"
            + "{\"uid\":12,\"name\":\"Lancelot\",\"world_id\":5,\"current_world_id\":5,\"alliance_id\":21},"
            + "{\"uid\":13,\"name\":\"Mordred\",\"world_id\":6,\"current_world_id\":5,\"alliance_id\":22},"
            + "{\"uid\":14,\"name\":\"Gawain\",\"world_id\":5,\"current_world_id\":5,\"alliance_id\":22}],"
            + "\"alliance\":[{\"alliance_id\":21,\"acronym\":\"KOA\",\"symbol_code\":3},{\"alliance_id\":22,\"acronym\":\"MOR\",\"symbol_code\":4}]}");
        // Setting the current uid and record is what lets banners tell own, ally and foreign
        // owners apart.
        PlayerData.inst.uid = 11;
        PlayerData.inst.userData = DBManager.inst.DB_User.Get(11);
    }

    [Fact]
    public void ThroneTowerAndBossBannersShowOwnerStateCountdownAndMegaDefence()
    {
        string persistent = Folder();
        // A minimal world_boss table whose row 3 names the boss_dragon term at level 25. BuildDB
        // reads it from the persistent folder.
        File.WriteAllText(Path.Combine(persistent, "world_boss.json"), "{\"headers\":[\"name\",\"level\"],\"3\":[\"boss_dragon\",25]}");
        Host host = World(GameEngine.GameMode.PVPMode, persistent);
        ConfigManager.inst.BuildDB();
        Players(21);
        int now = NetServerTime.inst.ServerTimestamp;
        // The throne is protected with a state change one hour away, so the countdown starts at
        // 01:00:00.
        Data("{\"wonder\":[{\"world_id\":5,\"state\":\"protected\",\"sub_state\":\"normal\",\"state_change_time\":" + (now + 3600) + "}]}");
        TileData throne = Tile(5, 640, 1274, TileType.Wonder, 11, 21);
        // A SuperDefend time in the future shows the mega defence label.
        throne.SuperDefend = now + 600;
        PVPWonderBanner banner = Object.Instantiate(Resources.Load<PVPWonderBanner>("Prefab/Tiles/PVPWonderBanner"));
        banner.UpdateUI(throne);
        Assert.Equal("(KOA)Arthur", banner.Name);
        // Owned by the local player, so the name uses the player colour, and the symbol comes from
        // alliance 21.
        Assert.Equal(new Color(1f, 1f, 175 / 255f, 1f), Part<TextMesh>(banner, "m_NameLabel").color);
        Assert.Equal(3, Part<PVPAllianceSymbol>(banner, "m_Symbol").symbolCode);
        Assert.True(Part<Transform>(banner, "m_Symbol").localPosition.x < Part<Transform>(banner, "m_Knife").localPosition.x);
        Assert.Equal("Protected", Part<TextMesh>(banner, "m_stateName").text);
        Assert.Equal("01:00:00", Part<TextMesh>(banner, "m_remainTime").text);
        Assert.Equal("Mega defence", Part<TextMesh>(banner, "m_superLabel").text);
        // One second later the countdown shows 00:59:59.
        host.Wait(1f);
        Assert.Equal("00:59:59", Part<TextMesh>(banner, "m_remainTime").text);
        // Once SuperDefend is no longer in the future, the mega defence part hides on the next
        // second.
        throne.SuperDefend = now;
        host.Wait(1f);
        Assert.False(Part<Transform>(banner, "m_super").gameObject.activeSelf);

        TileData towerTile = Tile(5, 630, 1264, TileType.Empty, 13, 22);
        towerTile.SuperDefend = now + 600;
        PVPWonderTowerBanner tower = Object.Instantiate(Resources.Load<PVPWonderTowerBanner>("Prefab/Tiles/PVPWonderTowerBanner"));
        tower.UpdateUI(towerTile);
        // The ".k6" suffix appears because user 13's home world is 6 while the tower stands in
        // world 5. Alliance 22 against the player's 21 gives red, and the knife is shown.
        Assert.Equal("(MOR)Mordred.k6", tower.Name);
        Assert.Equal(Color.red, Part<TextMesh>(tower, "m_NameLabel").color);
        Assert.True(Part<Transform>(tower, "m_Knife").gameObject.activeSelf);
        Assert.Equal("Mega defence", Part<TextMesh>(tower, "m_superLabel").text);

        TileData bossTile = Tile(5, 620, 1254, TileType.Empty, 0, 0);
        bossTile.WorldBossData = new WorldBossData { configId = 3 };
        PVPWorldBossBanner boss = Object.Instantiate(Resources.Load<PVPWorldBossBanner>("Prefab/Tiles/PVPWorldBossBanner"));
        // The circle width is set before UpdateUI. The circle then sits at minus half that width:
        // 40 gives -20.
        Part<UISpriteMesh>(boss, "m_circle").width = 40;
        boss.UpdateUI(bossTile);
        // The name comes from the boss_dragon term, and the level from the config row.
        Assert.Equal("Dragon", Part<TextMesh>(boss, "m_bossName").text);
        Assert.Equal("25", Part<TextMesh>(boss, "m_bossLevel").text);
        Assert.Equal(-20f, Part<Transform>(boss, "m_circle").localPosition.x);
    }

    [Theory]
    [InlineData(21, 11, "player", "(KOA)Arthur")]
    [InlineData(21, 12, "ally", "(KOA)Lancelot")]
    [InlineData(21, 13, "enemy", "(MOR)Mordred.k6")]
    [InlineData(21, 14, "neutral", "(MOR)Gawain")]
    [InlineData(0, 12, "neutral", "(KOA)Lancelot")]
    public void ABannerNamesTheOwnerInTheColourOfOwnAllyForeignOrNeutral(long myAlliance, long owner, string relation, string name)
    {
        World(GameEngine.GameMode.PVPMode);
        Players(myAlliance);
        // Colour per relation: yellowish for the player, cyan for an ally, red for an enemy, white
        // for a neutral owner.
        Color colour = new Dictionary<string, Color>
        {
            { "player", new Color(1f, 1f, 175 / 255f, 1f) },
            { "ally", new Color(94 / 255f, 249 / 255f, 249 / 255f, 1f) },
            { "enemy", Color.red },
            { "neutral", Color.white }
        }[relation];
        // The tile x is 700 plus the owner uid, so each case uses its own tile. The tile's
        // alliance is taken from the owner's record.
        TileData tile = Tile(5, 700 + owner, 1, TileType.Empty, owner, DBManager.inst.DB_User.Get(owner).allianceId);
        // The throne and tower banners share SpriteBanner, and both must name and colour the owner
        // the same way.
        SpriteBanner[] banners = { Object.Instantiate(Resources.Load<PVPWonderBanner>("Prefab/Tiles/PVPWonderBanner")), Object.Instantiate(Resources.Load<PVPWonderTowerBanner>("Prefab/Tiles/PVPWonderTowerBanner")) };
        foreach (SpriteBanner banner in banners)
        {
            banner.UpdateUI(tile);
            Assert.Equal(name, banner.Name);
            Assert.Equal(colour, Part<TextMesh>(banner, "m_NameLabel").color);
        }
    }

    /// <summary>
    /// Alliance 22 counts as an enemy only for user 13, who comes from another world, and as
    /// neutral for user 14. A player with no alliance sees user 12 as neutral.
    /// </summary>
    [Theory]
    [InlineData("fighting", "normal", 0, 0, 5, 90, "Challenge", "", null)]
    [InlineData("fighting", "normal", 21, 12, 5, 90, "Challenge", "00:01:30", null)]
    [InlineData("fighting", "occupy_other_protected", 21, 12, 5, 3600, "Invasion", "Occupied", "Contest in 01:00:00")]
    [InlineData("fighting", "occupy_other_protected", 0, 0, 6, 3600, "Invasion", "Repel", null)]
    [InlineData("fighting", "recapture_protected", 21, 12, 5, 60, "Invasion", "00:01:00", null)]
    [InlineData("protected", "normal", 21, 12, 5, -5, "Protected", "", null)]
    [InlineData("unOpen", "normal", 0, 0, 5, 30, "Protected", "00:00:30", null)]
    public void TheThroneShowsItsStateWithTheCountdownThatStateHas(string state, string subState, long ownerAlliance, long owner, long world, int changeIn, string stateText, string timeText, string contest)
    {
        World(GameEngine.GameMode.PVPMode);
        Players(21);
        int now = NetServerTime.inst.ServerTimestamp;
        // Both the state and the sub-state change times are set changeIn seconds ahead, so either
        // can drive the countdown.
        Data("{\"wonder\":[{\"world_id\":" + world + ",\"state\":\"" + state + "\",\"sub_state\":\"" + subState + "\",\"owner_uid\":" + owner + ",\"owner_alliance_id\":" + ownerAlliance
            + ",\"state_change_time\":" + (now + changeIn) + ",\"sub_state_change_time\":" + (now + changeIn) + "}]}");
        PVPWonderBanner banner = Object.Instantiate(Resources.Load<PVPWonderBanner>("Prefab/Tiles/PVPWonderBanner"));
        // Local player's home world is 5. The world-6 case has no owner and shows Repel.
        banner.UpdateUI(Tile(world, 640, 1274, TileType.Wonder, owner, ownerAlliance));
        // Invasion states write to the UILabel pair. All other states write to the TextMesh pair.
        bool invasion = stateText == "Invasion";
        Assert.Equal(stateText, invasion ? Part<UILabel>(banner, "stateLable").text : Part<TextMesh>(banner, "m_stateName").text);
        Assert.Equal(timeText, invasion ? Part<UILabel>(banner, "m_invadeState").text : Part<TextMesh>(banner, "m_remainTime").text);
        Assert.Equal(invasion, Part<UILabel>(banner, "m_invadeState").gameObject.activeSelf);
        TextMesh timer = Part<TextMesh>(banner, "timeLabel");
        // A hidden timeLabel counts as null. Only an occupation by the player's own alliance shows
        // the contest countdown.
        Assert.Equal(contest, timer.gameObject.activeSelf ? timer.text : null);
    }

    static string ServerData()
    {
        string data = Folder();
        // Copies the local test server data into a fresh folder, so edits below touch only that
        // copy.
        TestData.CopyServerData(data);
        return data;
    }

    [Fact]
    public void MegaDefenceStartChangeLeaderAndExtendSendTheirRequestsAtTheirGoldCostAndThePushToasts()
    {
        string data = ServerData();
        string version = Path.Combine(data, "version.json");
        // Registers game_config.json at version 1 by extending the address.json entry. This only
        // works if that exact text is present in version.json.
        File.WriteAllText(version, File.ReadAllText(version).Replace("\"address.json\": \"1\"", "\"address.json\": \"1\", \"game_config.json\": \"1\""));
        // Gold costs: 200 to start, 100 to change the captain, 50 to extend, plus the durations.
        File.WriteAllText(Path.Combine(data, "config", "game_config.json"), "{\"headers\":[\"id\",\"value\"],\"1\":[\"super_defense_gold_cost\",200],\"2\":[\"super_defense_duration\",7200],"
            + "\"3\":[\"super_defense_captain_change_gold_cost\",100],\"4\":[\"super_defense_add_gold_cost\",50],\"5\":[\"super_defense_add_duration\",1800],\"6\":[\"super_defense_duration_max\",14400]}");
        string init = Path.Combine(data, "replies", "init.json");
        // Starts the player with 1000 gold, enough for all three paid steps.
        File.WriteAllText(init, File.ReadAllText(init).Replace("\"language\": \"en\",", "\"language\": \"en\", \"gold\": 1000,"));
        // The start reply carries a super_defend push, which raises the garrison toast checked
        // below.
        File.WriteAllText(Path.Combine(data, "replies", "PVP_startSuperDefend.json"), "{\"ok\":1,\"pushes\":[{\"action\":\"super_defend\",\"payload\":{}}]}");
        // The extend reply returns a new super_defend time, which the tile must take on.
        File.WriteAllText(Path.Combine(data, "replies", "PVP_increaseSuperDefendTime.json"), "{\"ok\":1,\"payload\":{\"super_defend\":1900000000}}");
        string bundle = Path.Combine(data, "bundles", "static+localize_en.assetbundle");
        // Merges the test Terms into the English localization bundle, which is JSON text here, so
        // toasts read as known strings.
        Hashtable terms = (Hashtable)Utils.Json2Object(File.ReadAllText(bundle), true);
        foreach (KeyValuePair<string, string> term in Terms)
        {
            terms[term.Key] = term.Value;
        }
        File.WriteAllText(bundle, Utils.Object2Json(terms));
        Host host = new Host(Folder());
        host.StartServer(data);
        host.Boot();
        // Five seconds of run time let the client finish booting before requests are sent.
        host.Wait(5f);
        List<string> replied = new List<string>();
        foreach (string action in new[] { "PVP:startSuperDefend", "PVP:exchangeSuperDefendOwner", "PVP:increaseSuperDefendTime" })
        {
            // Records each action name when its port fires, so the order of replies can be
            // asserted.
            MessageHub.inst.GetPortByAction(action).AddEvent(payload => replied.Add(action));
        }
        try
        {
            TileData tile = Tile(5, 100, 200, TileType.Empty, 2002, 0);
            tile.SuperDefend = NetServerTime.inst.ServerTimestamp + 7200;
            // The tile is owned by 2002, and both 1001 and 2002 appear in the payload data.
            SuperDefendPayload.Instance.SetData(new Dictionary<long, long> { { 1001, 77 }, { 2002, 78 } }, tile);
            // Runs the action and waits one frame for the confirm popup. It then checks that the
            // popup shows the expected cost, confirms, and waits one second for the reply.
            Action<Action, string> confirm = (action, cost) =>
            {
                action();
                host.Frames(1);
                Assert.Equal(cost, Host.Find("coinLabel").GetComponent<UILabel>().text);
                host.Run("click yesButton");
                host.Wait(1f);
            };
            confirm(() => SuperDefendPayload.Instance.StartDefense(), "200");
            Assert.Equal("Your garrison is under mega defence", UIManager.inst.toastManager.content.text);
            Assert.True(UIManager.inst.toastManager.panel.activeSelf);
            confirm(() => SuperDefendPayload.Instance.ReplaceDefenseLeader(), "100");
            confirm(() => SuperDefendPayload.Instance.IncreaseDefenseTime(), "50");
            Assert.Equal(new[] { "PVP:startSuperDefend", "PVP:exchangeSuperDefendOwner", "PVP:increaseSuperDefendTime" }, replied);
            Assert.Equal(1900000000, tile.SuperDefend);
            // With owner 1001, changing the leader opens no confirm popup and only shows a toast.
            tile.OwnerID = 1001;
            SuperDefendPayload.Instance.ReplaceDefenseLeader();
            host.Frames(1);
            Assert.False(UIManager.inst.IsPopupExist("SuperDoubleButtonPopup"));
            Assert.Equal("You lead this mega defence", UIManager.inst.toast.m_Content.text);
            Assert.Empty(EngineLoop.Exceptions);
        }
        finally
        {
            // Shutdown runs even when an assertion fails, so the local server never outlives the
            // test.
            host.Shutdown();
        }
    }

    static void Tap(Host host, GameObject label, string text)
    {
        label.GetComponent<UILabel>().text = text;
        // The label's text decides where the tap leads. The click goes through the label's scene
        // path.
        host.Click(Host.PathOf(label.transform));
    }

    static void CityAt(long k, int x, int y)
    {
        // Moves the player's city record to kingdom k at (x, y). The jump tests read the kingdom
        // from it.
        DBManager.inst.DB_City.UpdateDatas(new ArrayList { new Hashtable { { "city_id", PlayerData.inst.cityId }, { "world_id", k }, { "x", x }, { "y", y } } }, 0);
    }

    [Fact]
    public void TappingACoordinateJumpsTheWorldMapThereUnderTheCloudsAndAnOutOfRangeOneDoesNothing()
    {
        Host host = World(GameEngine.GameMode.CityMode);
        CityAt(5, 300, 300);
        GameObject label = Object.Instantiate(Resources.Load<GameObject>("Prefab/UI/Common/CoordinateLabel"));
        // An open popup lets the test check that a coordinate tap closes all popups.
        UIManager.inst.OpenPopup("MessageBoxWith2Buttons");
        Tap(host, label, "640:1274");
        Assert.Equal(0, UIManager.inst.popupStackCount);
        Assert.True(UIManager.inst.Cloud.gameObject.activeSelf);
        // The cloud covers the switch from city to world map and is gone after 1.5 seconds. The
        // target kingdom is the city's kingdom, 5.
        host.Wait(1.5f);
        Assert.False(UIManager.inst.Cloud.gameObject.activeSelf);
        Assert.Equal(GameEngine.GameMode.PVPMode, GameEngine.Instance.CurrentGameMode);
        Assert.Equal(new Coordinate(5, 640, 1274), PVPSystem.Instance.Map.CurrentLocation);

        // x 1280 is out of range, so the location stays put and an invalid-coordinates toast
        // shows.
        Tap(host, label, "1280:5");
        host.Frames(2);
        Assert.Equal(new Coordinate(5, 640, 1274), PVPSystem.Instance.Map.CurrentLocation);
        Assert.Equal("Invalid coordinates", UIManager.inst.toast.m_Content.text);
    }

    /// <summary>
    /// In kingdom 5, 1279:2559 is accepted and 1280 is rejected. Text without a y part is rejected.
    /// The 100001 case rejects 640:10.
    /// </summary>
    [Theory]
    [InlineData(5, "1279:2559", true)]
    [InlineData(5, "1280:10", false)]
    [InlineData(5, "640", false)]
    [InlineData(100001, "640:10", false)]
    public void ACoordinateIsCheckedAgainstTheSizeOfTheKingdomOrOfThePit(long k, string text, bool jumps)
    {
        Host host = World(GameEngine.GameMode.PVPMode);
        Coordinate start = new Coordinate(k, 1, 1);
        CityAt(k, 1, 1);
        PVPSystem.Instance.Map.GotoLocation(start);
        Tap(host, Object.Instantiate(Resources.Load<GameObject>("Prefab/UI/Common/CoordinateLabel")), text);
        // A jump is detected as any change from the starting location.
        Assert.Equal(jumps, !start.Equals(PVPSystem.Instance.Map.CurrentLocation));
    }

    [Fact]
    public void RenderQueueFollowsTheSpriteMeshWithTheOffset()
    {
        Host host = new Host(Folder());
        U2DSpriteMeshRenderQueueOffset offset = Object.Instantiate(Resources.Load<U2DSpriteMeshRenderQueueOffset>("Prefab/VFX/U2DSpriteMeshRenderQueueOffset"));
        // The target picks up the source's queue plus the offset within one frame: 3000 + 2 =
        // 3002.
        offset.m_Source.material.renderQueue = 3000;
        offset.m_Offset = 2;
        host.Frames(1);
        Assert.Equal(3002, offset.m_Target.sharedMaterial.renderQueue);
    }

    [Fact]
    public void AMarchWithoutARecordHasNoView()
    {
        World(GameEngine.GameMode.PVPMode);
        // A fresh id has no march record, and then no view is built.
        Assert.Null(new March.March(++nextId).troopsView);
    }
}
