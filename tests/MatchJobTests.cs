// The match jobs, played through the Game scene as example/ builds it and driven by its typed commands: the map or a
// random board, deployment, inspection, the camera, move and attack orders, turns, fog, the end of a match, the AI
// modules, emotes and the in-game test scripts of src/Tests.
using System;
using System.IO;
using System.Linq;
using Strategy;
using Strategy.UI.Campaign;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Random = UnityEngine.Random;

[Collection("engine")]
public class MatchJobTests : SceneTest {
	const string river = "Maps/Included/River Crossing.map";

	public MatchJobTests() {
		Random.InitState(7);
	}

	static string Board => Run("print board");
	static string Players => Run("print players");
	/// <summary>A left click where the mouse is (on the board, after a cell command).</summary>
	static readonly string[] click = { "mouse down 0", "frames 1", "mouse up 0", "frames 1" };
	static string ClickCell(int x, int y) => Run(new[] { $"cell {x} {y}" }.Concat(click).ToArray());

	/// <summary>Runs frames until done holds (at most max).</summary>
	static void Until(Func<bool> done, int max) {
		for (int i = 0; i < max && !done(); i++) Host.Frame();
		Assert.True(done(), "never happened");
	}

	/// <summary>A match on map with an AI module, set up (the first player's turn begun).</summary>
	static void Play(string map, string ai = "Cal1") {
		Run($"scene Game {ai} {map}");
		Until(() => TurnManager.activePlayerIndex == 0, 10);
	}

	/// <summary>Writes Maps/Custom/NAME.map into the data copy in a map format version: hexes as (x, y, kind) triples,
	/// units and zones as (x, y, kind, team); a kind indexes MapManager's stat arrays (versions 1-3) or is a stat id (4).</summary>
	string Map(string name, byte version, int[] hexes, int[] units, int[] zones) {
		string path = $"Maps/Custom/{name}.map";
		Directory.CreateDirectory(Path.Combine(data, "Maps/Custom"));
		using var w = new BinaryWriter(File.Create(Path.Combine(data, path)));
		w.Write(version);
		w.Write(name);
		w.Write("Tester");
		w.Write(1600000000);
		if (version >= 2) w.Write(0); // no preview
		if (version >= 3) w.Write(12); // requisition points
		w.Write(hexes.Length / 3);
		w.Write(units.Length / 4);
		w.Write(zones.Length / 4);
		void Rows(int[] a, int n) {
			for (int i = 0; i < a.Length; i += n) {
				w.Write(a[i]);
				w.Write(a[i + 1]);
				if (version == 4) w.Write((byte)a[i + 2]);
				else w.Write(a[i + 2]);
				if (n == 4) w.Write(a[i + 3]);
			}
		}
		Rows(hexes, 3);
		Rows(units, 4);
		Rows(zones, 4);
		return path;
	}

	// Stat ids (version 4) of Plains, Lake, Infantry and the victory zone; the teams
	const int P = 0, L = 3, Inf = 10, Victory = 22, blue = 0, red = 1;

	/// <summary>A row of hexes of these kinds along y = 0.</summary>
	static int[] Row(params int[] kinds) => kinds.SelectMany((k, x) => new[] { x, 0, k }).ToArray();

	// Job 7: set-up

	[Theory]
	[InlineData(1)]
	[InlineData(2)]
	[InlineData(3)]
	[InlineData(4)]
	public void Map_LoadsInEachVersion_SkippingBadEntries_WithItsPlayersAndGoals(byte version) {
		bool v4 = version == 4;
		int U(int i) => v4 ? 10 + i : i;
		int Z(int i) => v4 ? 20 + i : i;
		int badHex = v4 ? 99 : 9, badUnit = v4 ? 0 : 9, badZone = v4 ? 10 : 9; // id 0 and 10 are of the wrong kind
		string map = Map("v" + version, version,
			new[] { 0, 0, 0, 1, 0, 1, 2, 0, 2, 3, 0, 3, 4, 0, 4, 5, 0, badHex },
			new[] { 0, 0, U(0), blue, 1, 0, U(3), red, 2, 0, U(2), red, 3, 0, badUnit, red, 5, 0, U(0), red },
			new[] { 0, 0, Z(0), blue, 1, 0, Z(2), -1, 2, 0, badZone, blue, 5, 0, Z(1), -1 });
		Play(map);

		string board = Board;
		Assert.Equal(new[] {
			"0,0 Plains zone deploy blue unit Infantry blue hp 10/10 str 10 mp 2 sup 0 view 1001",
			"1,0 Forest zone victory unit ATGun red hp 8/8 str 8 mp 2 sup 0 view 1002",
			"2,0 Hill unit LightTank red hp 10/10 str 10 mp 3 sup 0 view 1003",
			"3,0 Lake fog", "4,0 Line-River fog",
		}, board.Trim().Split('\n').Select(l => l.Trim()));
		Assert.Equal(5, Host.log.Count(l => l.Contains("cannot be spawned")));
		// Blue must defeat red's two units; red blue's one (the victory zone keeps the goals whole)
		string fp = version >= 3 ? "12" : "20";
		Assert.Contains($"blue local vp 0/2 fp {fp}", Players);
		Assert.Contains($"red ai vp 0/1 fp {fp}", Players);
		Assert.Contains($"text \"v{version}\"", Run("print Canvas/MapName"));
	}

	[Fact]
	public void RandomMap_IsGenerated_WithEachTeamsDeployZonesOnItsEdge() {
		Run("scene Game random");
		Until(() => TurnManager.activePlayerIndex == 0, 10);
		string[] board = Board.Trim().Split('\n').Select(l => l.Trim()).ToArray();
		Assert.Equal(100, board.Length);
		Assert.Equal(10, board.Count(l => l.StartsWith("0,") && l.Contains("zone deploy blue")));
		Assert.Equal(10, board.Count(l => l.StartsWith("9,") && l.Contains("zone deploy red")));
		Assert.Equal(20, board.Count(l => l.Contains("zone")));
		Assert.Contains("blue local vp 0/1", Players);
	}

	// Job 8: deployment

	[Fact]
	public void Deployment_PutsTheRequisitionedUnitsOnlyOnTheLocalPlayersFreeDeployZones() {
		Run("scene RequisitionMenu " + river, "frames 2", "click Canvas/UnitPool/UnitToken(Clone)", "click Canvas/UnitPool/UnitToken(Clone)",
			"frames 1", "click Canvas/ReadyButton");
		Until(() => Scene == "Game" && TurnManager.activePlayerIndex == 0, 1200);
		Assert.Contains("pool [Infantry, Infantry] units 2", Players);
		const string token = "down Canvas/DeploymentPanel/List/UnitToken(Clone)";

		Run(token);
		ClickCell(3, 3); // plains, no zone
		Run(token);
		ClickCell(8, 3); // red's deploy zone
		Assert.Contains("pool [Infantry, Infantry] units 2", Players);
		Run(token);
		ClickCell(0, 3);
		Assert.StartsWith("0,3 Plains zone deploy blue unit Infantry blue", Line(Board, "0,3"));
		Run(token);
		ClickCell(0, 3); // taken now
		Assert.Contains("pool [Infantry] units 3", Players);
		Run(token);
		ClickCell(1, 3);
		Assert.StartsWith("1,3 Plains zone deploy blue unit Infantry blue", Line(Board, "1,3"));
		Assert.Contains("pool [] units 4", Players);
		Run("frames 1");
		Assert.StartsWith("DeploymentPanel (inactive)", Run("print Canvas/DeploymentPanel"));
	}

	// Job 9: selection and inspection

	[Fact]
	public void Inspection_SelectsByClickAndTab_AndShowsHoverPanels_TooltipsAndTheCombatPreview() {
		Play(river);
		ClickCell(2, 3);
		Assert.Contains("Name [text \"Infantry\"", Run("print Canvas/UnitPanel-Selection/Name"));
		Run("cell 3 5", "frames 1");
		Assert.Contains("Name [text \"Hill\"", Run("print Canvas/TerrainPanel-Hover/Name"));

		// An enemy under the mouse (the fog lifted to see it): its panel, its badges' tooltips and the combat preview
		Run("set Canvas/DebugPanel/Fog off", "cell 7 2", "frames 1");
		string hover = Run("print Canvas/UnitPanel-Hover");
		Assert.Contains("Name [text \"Anti-Tank Gun\"", hover);
		Assert.Contains("Deploys [TooltipTrigger]", hover);
		string combat = Run("print Canvas/CombatPanel");
		Assert.Contains("Attack [text \"5.0\"]", combat);
		Assert.Contains("Outcome [text \"Major Victory\"]", combat);
		Assert.Contains("Comparisons [alpha 1]", combat);
		Run("enter Canvas/UnitPanel-Hover/Badges/Deploys");
		Assert.Contains("Title [text \"Deploys\"", Run("print Canvas/TooltipPanel"));
		Run("exit Canvas/UnitPanel-Hover/Badges/Deploys", "enter Canvas/EndTurnButton");
		string tip = Run("print Canvas/TooltipPanel");
		Assert.StartsWith("TooltipPanel [", tip);
		Assert.Contains("Title [text \"End Turn\"", tip);
		Assert.StartsWith("TooltipPanel (inactive)", Run("exit Canvas/EndTurnButton", "print Canvas/TooltipPanel"));

		// Off the enemy the preview clears; Tab selects the next unit that can act
		Run("cell none", "frames 1");
		Assert.Contains("Comparisons [alpha 0]", Run("print Canvas/CombatPanel"));
		Run("key down Tab", "frames 1", "key up Tab", "frames 1");
		Assert.Contains("Name [text \"Light Tank\"", Run("print Canvas/UnitPanel-Selection/Name"));
	}

	// Job 18: camera

	[Fact]
	public void Camera_PansWithinTheMapsBounds_Zooms_AndIsSummonedToTheNextUnit() {
		Play(river);
		float maxX = HexGrid.table.Values.Max(h => h.pos.x), minZ = HexGrid.table.Values.Min(h => h.pos.z);
		Vector3 Rig() => Example.Commands.Find("CamRig").transform.position;
		Run("key down RightArrow", "frames 30");
		float x = Rig().x;
		Run("frames 120");
		Assert.InRange(Rig().x, Math.Max(x, maxX), maxX + .2f);
		Run("key up RightArrow", "key down DownArrow", "frames 150", "key up DownArrow");
		Assert.InRange(Rig().z, minZ - .2f, minZ);

		string Fov() => Line(Run("print CamRig/Main Camera"), "Main Camera");
		Assert.Contains("camera fov 42", Fov());
		Run("pointer 500 500", "scroll 5", "frames 60");
		Assert.Contains("camera fov 32", Fov()); // zoomed in as far as it goes
		Run("scroll -10", "frames 60");
		Assert.Contains("camera fov 50", Fov());

		Run("key down Tab", "frames 1", "key up Tab", "frames 40");
		Assert.Equal(Unit.selected.pos, Rig());
	}

	// Job 10: move orders

	[Fact]
	public void MoveOrder_ByMouse_ShowsThePath_ThenWalksTheSelectedUnit() {
		Play(river);
		Run("set Canvas/DebugPanel/FastAnim on");
		ClickCell(2, 3);
		Run("cell 4 4", "frames 1"); // over a plains hex onto the river, which ends the move
		LineRenderer path = UnityEngine.Object.FindObjectOfType<MovePath>().GetComponent<LineRenderer>();
		Assert.Equal(3, path.positionCount);
		ClickCell(4, 4);
		Run("frames 2");
		Assert.Equal("4,4 Line-River unit Infantry blue hp 10/10 str 10 mp 0 sup 0 view 1001", Line(Board, "4,4"));
		Assert.Equal("2,3 Forest", Line(Board, "2,3"));
		Assert.Equal(0, path.positionCount);
	}

	// Job 11: attack orders

	[Fact]
	public void AttackOrder_ByMouse_ShowsTheArc_ThenHurtsAndSuppressesBothSides() {
		Play(Map("Skirmish", 4, Row(P, P, P), new[] { 0, 0, Inf, blue, 1, 0, Inf, red }, new int[0]));
		Run("set Canvas/DebugPanel/FastAnim on");
		ClickCell(0, 0);
		Run("cell 1 0", "frames 1");
		LineRenderer arc = UnityEngine.Object.FindObjectOfType<AttackArc>().GetComponent<LineRenderer>();
		Assert.True(arc.positionCount > 0);
		ClickCell(1, 0);
		Run("frames 2");
		// 5 damage on plains; the answer comes at the strength the hit left
		Assert.Matches(@"^1,0 Plains unit Infantry red hp 5/10 str \d mp 2 sup [12] view 1002$", Line(Board, "1,0"));
		Assert.Matches(@"^0,0 Plains unit Infantry blue hp [89]/10 str \d mp 0 sup [12] view 1001$", Line(Board, "0,0"));
		Assert.Equal(0, arc.positionCount);
	}

	// Job 12: turns

	[Fact]
	public void EndTurn_ByButtonAndEndKey_LetsTheAIPlay_ScoresTheZones_AndShowsTheTurn() {
		// Blue holds a victory zone; red's three units sit between lakes
		Play(Map("Outpost", 4, Row(P, P, L, P, L, P, L, P, L), new[] { 0, 0, Inf, blue, 3, 0, Inf, red, 5, 0, Inf, red, 7, 0, Inf, red },
			new[] { 0, 0, Victory, -1 }));
		string Ribbon() => Run("print Canvas/TurnRibbon/Title");
		Assert.EndsWith("Turn 1\"]", Line(Ribbon(), "Title"));

		Run("frames 1", "click Canvas/EndTurnButton");
		Until(() => TurnManager.turnNumber == 1 && TurnManager.activePlayerIndex == 0, 300);
		Assert.Contains("blue local vp 1/3", Players);
		Assert.EndsWith("Turn 2\"]", Line(Ribbon(), "Title"));
		Assert.Contains("text \"Turn 2\"", Run("frames 1", "print Canvas/TurnNumber"));

		Run("key down End", "frames 1", "key up End");
		Until(() => TurnManager.turnNumber == 2 && TurnManager.activePlayerIndex == 0, 300);
		Assert.Contains("blue local vp 2/3", Players);
	}

	[Fact]
	public void TurnTimer_EndsTheLocalPlayersTurn_InAnOnlineMatch() {
		PhotonNetwork.ConnectUsingSettings("1");
		Run("frames 5");
		PhotonNetwork.CreateRoom("Duel", new RoomOptions { CustomRoomProperties = new ExitGames.Client.Photon.Hashtable { ["MapPath"] = river } }, null);
		Run("frames 2", "peer join Ann");
		Player.InitMultiPlayer();
		Run("scene Game");
		Until(() => TurnManager.activePlayerIndex == 0, 10);
		Assert.Contains("text \"01:59\"", Run("frames 1", "print Canvas/TurnTimer")); // whole seconds: 119.98 s left

		Time.timeScale = 20; // two minutes in 360 frames
		Until(() => TurnManager.activePlayerIndex == 1, 400);
		Assert.True(Logged("RPC EndTurn()"));
		Assert.Contains("Ann Turn 1", Run("print Canvas/TurnRibbon/Title"));
	}

	// Job 13: fog of war and the debug overlays

	[Fact]
	public void FogOfWar_HidesTheEnemyOutOfSight_AndTheDebugTogglesLiftItAndShowOverlays() {
		Play(river);
		Assert.EndsWith("unit Infantry red hp 10/10 str 10 mp 2 sup 0 view 1003 hidden fog", Line(Board, "7,4"));
		Assert.Equal("3,4 Plains", Line(Board, "3,4"));

		Run("set Canvas/DebugPanel/Vision on", "set Canvas/DebugPanel/Fog off", "frames 1");
		Assert.DoesNotContain("fog", Board);
		Assert.DoesNotContain("hidden", Board);
		Assert.Contains("DebugHex\n", Run("print Board/Hexes/Hex 7,4")); // the vision overlay shows
		Run("set Canvas/DebugPanel/Fog on");
		Assert.EndsWith("hidden fog", Line(Board, "7,4"));

		Run("set Canvas/DebugPanel/Coords on", "set Canvas/DebugPanel/Grid off", "frames 1");
		string hex = Run("print Board/Hexes/Hex 3,4");
		Assert.Contains("textmesh \"3,4\"", hex);
		Assert.Contains("Outline (inactive)", hex);

		Run("set Canvas/DebugPanel/Coords off", "set Canvas/DebugPanel/PathCosts on", "frames 1");
		ClickCell(2, 3);
		Run("cell 3 4", "frames 1");
		Assert.Contains("textmesh \"1\\n+ 0.0\\n= 1.0\"", Run("print Board/Hexes/Hex 3,4"));
		// Turned off, the path costs clear from the labels, arrows too
		hex = Run("set Canvas/DebugPanel/PathCosts off", "frames 1", "print Board/Hexes/Hex 3,4");
		Assert.Contains("Text (inactive)", hex);
		Assert.Contains("DebugArrow (inactive)", hex);
	}

	// Job 14: the end of a match

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void MatchEnd_ShowsTheBanner_CompletesTheMission_AndLeadsBackToTheMenus(bool win) {
		// One unit each; blue scores at the end of its first turn, or red, which can't leave its zone, at the end of its own;
		// an empty zone follows the scoring one
		MapManager.activeMission = win ? new Mission { level = 0, id = "MISSION_01" } : null;
		Play(Map("Standoff", 4, Row(P, P, P, L, P, L), new[] { win ? 0 : 1, 0, Inf, blue, 4, 0, Inf, red }, new[] { win ? 0 : 4, 0, Victory, -1, 2, 0, Victory, -1 }));
		Run("key down End", "frames 1", "key up End");
		Until(() => Example.Commands.Find("Canvas/Victory/EndGameButton").activeInHierarchy, 300);

		string banner = Run("print Canvas/Victory");
		Assert.StartsWith("Victory [alpha 1;", banner);
		Assert.Contains(win ? "VictoryBanner\n" : "VictoryBanner (inactive)", banner);
		Assert.Contains(win ? "DefeatBanner (inactive)" : "DefeatBanner\n", banner);
		Assert.Contains(win ? "text \"Celebrate\"" : "text \"Concede\"", banner);
		Assert.DoesNotMatch("fog|hidden", Board); // lifted over the whole board, the enemy shown
		Assert.Contains(win ? "blue local vp 1/1 fp 12 pool [] units 1 ready False victorious" : "red ai vp 1/1 fp 12 pool [] units 1 ready False victorious", Players);
		Assert.Equal(win ? 1 : 0, PlayerPrefs.GetInt("MissionPoints", 0));
		Assert.Equal(win ? 1 : 0, PlayerPrefs.GetInt("MISSION_01_COMPLETE", 0));
		Assert.Equal(win ? "Blue" : "Red", UnityEngine.Analytics.Analytics.events.Single(e => e.Key == "teamWinRate").Value["Team Win Rate"]);
		Assert.False(Logged("Exception"));

		Run("click Canvas/Victory/EndGameButton");
		Until(() => Scene == (win ? "CampaignMap" : "CustomMapSelection"), 120);
	}

	// Job 15: the AI

	[Theory]
	[InlineData("Cal1")]
	[InlineData("Zac1")]
	public void AIModule_PlaysItsTurns(string module) {
		// Three more red units sit between lakes, unable to move: Zac1 tries them again until its loop runs out each turn
		Play(Map("Plain", 4, Row(P, P, P, P, P, P, P, P, L, P, L, P, L, P, L),
			new[] { 0, 0, Inf, blue, 7, 0, Inf, red, 9, 0, Inf, red, 11, 0, Inf, red, 13, 0, Inf, red }, new int[0]), module);
		for (int turn = 1; turn <= 3; turn++) {
			Run("key down End", "frames 1", "key up End");
			Until(() => TurnManager.turnNumber == turn && TurnManager.activePlayerIndex == 0, 2000);
			// Each of its turns the red infantry walked its two hexes towards blue
			if (turn == 2) Assert.StartsWith("3,0 Plains unit Infantry red hp 10/10", Line(Board, "3,0"));
		}
		// and in the third it reached blue and attacked it, nothing of the turns before left in Zac1's queue
		Assert.Matches(@"^0,0 Plains unit Infantry blue hp \d/10", Line(Board, "0,0"));
		Assert.Equal(module == "Cal1", Logged("AIModule_Cal1.MoveRoutine"));
	}

	[Fact]
	public void Cal1_LeavesAUnitWhereNoEnemyHasAFreeNeighbour_AndEndsItsTurn() {
		// Blue's only neighbour is a lake, with the red infantry beyond it
		Play(Map("Moat", 4, Row(P, L, P), new[] { 0, 0, Inf, blue, 2, 0, Inf, red }, new int[0]));
		Run("key down End", "frames 1", "key up End");
		Until(() => TurnManager.turnNumber == 1 && TurnManager.activePlayerIndex == 0, 600);
		Assert.StartsWith("2,0 Plains unit Infantry red", Line(Board, "2,0"));
	}

	[Fact]
	public void Zac1_PlayingBlue_AttacksTheLocalRedPlayer() {
		Strategy.UI.PlayerTeamToggle.team = Team.red;
		Play(Map("Duel", 4, Row(P, P), new[] { 0, 0, Inf, blue, 1, 0, Inf, red }, new int[0]), "Zac1");
		Until(() => TurnManager.activePlayerIndex == 1, 600);
		Assert.Matches(@"^1,0 Plains unit Infantry red hp \d/10", Line(Board, "1,0"));
	}

	[Fact]
	public void AIAgainstAI_FromTheMainMenu_BuysDeploysAndPlaysBothSides() {
		Run("scene MainMenu", "frames 2", "click Canvas/Buttons/AIvsAIButton");
		Until(() => Scene == "Game" && TurnManager.activePlayerIndex >= 0, 1500);
		Run("set Canvas/DebugPanel/FastAnim on");
		Until(() => TurnManager.turnNumber == 2, 1500);
		string players = Players;
		Assert.Matches(@"0 ""Blue"" blue local ai vp \d+/\d+ fp \d+ pool \[\] units [1-9]", players);
		Assert.Matches(@"1 ""Red"" red ai vp \d+/\d+ fp \d+ pool \[\] units [1-9]", players);
	}

	// Job 17: emotes

	[Fact]
	public void Emote_FromThePanel_PlaysTheLocalCommandersLine_OneAtATime() {
		Play(river);
		Assert.StartsWith("EmotePanel (inactive)", Run("print Canvas/EmotePanel"));
		Run("click Canvas/EmoteButton", "click Canvas/EmotePanel/Wow", "frames 60");
		string commander = Run("print Commanders/Commander-Blue");
		Assert.Matches(@"Cam \[camera", commander);
		Assert.Matches(@"Text \[text ""(Wow!|Splendid!)""\]", commander);
		Assert.StartsWith("EmotePanel (inactive)", Run("print Canvas/EmotePanel"));
		Assert.Contains("Cam [-camera", Run("print Commanders/Commander-Red"));

		// While it plays another emote is refused and the panel stays open
		Run("click Canvas/EmoteButton", "click Canvas/EmotePanel/Thanks", "frames 30");
		Assert.StartsWith("EmotePanel [", Run("print Canvas/EmotePanel"));
		Assert.Matches(@"Text \[text ""(Wow!|Splendid!)""\]", Run("print Commanders/Commander-Blue"));
	}

	// Job 20: the test scripts of src/Tests, each in its scene

	[Theory]
	[InlineData("Test-UnitMoveOrder", 60)]
	[InlineData("Test-UnitAttackOrder", 60)]
	[InlineData("Test-TerrainVisible", 10)]
	[InlineData("Test-BeginAIGame", 600)]
	public void TestScene_PassesThroughIntegrationTest(string scene, int frames) {
		IntegrationTest.results.Clear();
		Run("scene " + scene);
		Until(() => IntegrationTest.results.Count > 0, frames);
		Assert.Equal((scene, true, null), IntegrationTest.results[0]);
	}
}
