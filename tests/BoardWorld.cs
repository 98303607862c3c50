// Builds boards for the board tests the way MapManager does: example/'s prefabs, then Hex.Create, Zone.Create and
// Unit.Create with the stat blocks of src/Resources, and the players of Player.InitSinglePlayer (blue, the local
// player, against the AI) with blue to move.
using System;
using System.IO;
using System.Runtime.CompilerServices;
using Strategy;
using UnityEngine;

static class BoardWorld {
	static int viewId;
	static readonly string[] terrains = Example.SceneGame.hexNames;

	/// <summary>The src/ folder beside this file's folder, whose Resources hold the stat blocks (the test binaries may
	/// be built anywhere).</summary>
	internal static string Src([CallerFilePath] string file = "") => Path.Combine(Path.GetDirectoryName(file), "..", "src");

	/// <summary>A board of rows (row 0 first, '/' between rows), one letter a hex: Plains, Forest, Hill, Lake, River.</summary>
	internal static void Build(string rows) {
		Clear();
		Player.InitSinglePlayer();
		TurnManager.activePlayerIndex = 0;
		DebugTogglesUI.fastAnim = true;

		Example.Prefabs.Register();

		string[] lines = rows.Split('/');
		for (int y = 0; y < lines.Length; y++)
			for (int x = 0; x < lines[y].Length; x++)
				Hex.Create(Example.Prefabs.hex, Resources.Load<HexStats>(terrains["PFHLR".IndexOf(lines[y][x])]), new Vector3Int(x, y, 0), HexGrid.grid.transform);
		Host.Frame();
	}

	/// <summary>A stat block by asset name, or a copy of it with the fields of a JSON object that follows the name.</summary>
	internal static UnitStats Stats(string spec) {
		int i = spec.IndexOf('{');
		if (i < 0) return Resources.Load<UnitStats>(spec);
		string name = spec[..i].Trim();
		UnitStats s = UnityEngine.Object.Instantiate(Resources.Load<UnitStats>(name));
		s.name = name;
		JsonUtility.FromJsonOverwrite(spec[i..], s);
		return s;
	}

	internal static Unit AddUnit(string stats, Team team, int x, int y = 0) =>
		Unit.Create(Example.Prefabs.unit, Stats(stats), team, new Vector3Int(x, y, 0), ++viewId, null);

	internal static Zone AddZone(string stats, Team team, int x, int y = 0) =>
		Zone.Create(Example.Prefabs.zone, Resources.Load<ZoneStats>(stats), team, new Vector3Int(x, y, 0), null);

	internal static Hex At(int x, int y = 0) => HexGrid.table[new Vector3Int(x, y, 0)];

	/// <summary>Gives an order and runs frames until its callback ran (at most ten seconds); whether it was given.</summary>
	internal static bool Play(Func<Action, bool> order) {
		bool done = false;
		if (!order(() => done = true)) return false;
		for (int i = 0; i < 600 && !done; i++) Host.Frame();
		if (!done) throw new TimeoutException("the order never finished");
		return true;
	}

	/// <summary>The game's statics back to the start of a match.</summary>
	internal static void Clear() {
		Player.TerminateGame();
		PhotonNetwork.offlineMode = false;
		TurnManager.activePlayerIndex = -1;
		Unit.selected = Unit.hot = null;
		Unit.busy = false;
		Hex.hot = null;
		DebugTogglesUI.showFog = DebugTogglesUI.showGrid = true;
		DebugTogglesUI.fastAnim = DebugTogglesUI.showVision = DebugTogglesUI.showCoords = DebugTogglesUI.showPathCost = false;
	}
}
