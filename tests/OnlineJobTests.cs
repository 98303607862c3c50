// The online jobs of issue 5, played through example/'s scenes on the stand-ins: the multiplayer tab's lobby
// (Photon), a friend's room and Workshop maps (Steam, from a temp STEAM_STANDIN folder) and experience (PlayFab).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Strategy;
using Strategy.UI;
using Strategy.UI.Multiplayer;
using SolriVia;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[Collection("engine")]
public class OnlineJobTests : SceneTest {
	readonly string steamStandin = Environment.GetEnvironmentVariable("STEAM_STANDIN");
	const string tab = "MultiplayerCanvas/MultiplayerTab/";

	static string Text(string path) => Example.Commands.Find(path).GetComponent<Text>().text;
	static bool Shown(string path) => Example.Commands.Find(path).activeInHierarchy;

	/// <summary>Steam runs for this test as the user 1 (named Me), with these friends (JSON objects).</summary>
	string Steam(params string[] friends) {
		string dir = Path.Combine(temp, "steam");
		Directory.CreateDirectory(dir);
		File.WriteAllText(Path.Combine(dir, "user.json"), "{\"id\": 1, \"name\": \"Me\"}");
		File.WriteAllText(Path.Combine(dir, "friends.json"), "[" + string.Join(",", friends) + "]");
		Environment.SetEnvironmentVariable("STEAM_STANDIN", dir);
		return dir;
	}

	/// <summary>Loads the scene (none: stays) and opens its multiplayer tab, which connects to Photon.</summary>
	static void Connect(string scene = "MainMenu") {
		if (scene != null) Run("scene " + scene, "frames 2");
		Run("click " + tab + "Title", "frames 10");
		Assert.True(PhotonNetwork.connectedAndReady);
		Assert.True(Shown(tab + "Automatch") && Shown(tab + "CreateCustom"));
	}

	[Fact]
	public void Automatch_CreatesARoom_ThenAJoinedAndReadiedOpponentLeadsToRequisition() {
		Connect();
		// The connection lost while waiting for an opponent: the tab reconnects and offers the matchmaking again
		Run("click " + tab + "Automatch", "frames 5");
		PhotonNetwork.Disconnect();
		Run("frames 10");
		Assert.True(PhotonNetwork.connectedAndReady && Shown(tab + "Automatch"));
		Run("click " + tab + "Automatch", "frames 5");
		Assert.True(PhotonNetwork.inRoom && PhotonNetwork.isMasterClient);
		Run("peer join Ann", "frames 2");
		Assert.Contains("Ann", Text(tab + "GameStatus"));
		Run("click " + tab + "StartGame", "frames 2", "peer ready", "frames 3");
		Assert.Equal("RequisitionMenu", SceneManager.GetActiveScene().name);
		// The host (master client, HostTeam unset) is blue
		Assert.Equal((PhotonNetwork.playerName, "Ann"), (Player.players[0].name, Player.players[1].name));
		Assert.Same(Player.players[0], Player.localPlayer);
	}

	[Fact]
	public void CreateCustom_MakesARoomCarryingTheSelectedMap() {
		Run("scene CustomMapSelection", "frames 2", "click Content/UIMapInfo(Clone)", "set TeamToggle 1");
		MapInfo map = MapManager.selectedMap;
		Connect(null);
		Run("click " + tab + "CreateCustom", "frames 5");
		var p = PhotonNetwork.room.CustomProperties;
		Assert.Equal((map.path, map.name, map.reqPoints, 1), ((string)p["MapPath"], (string)p["MapName"], (int)p["ReqPoints"], (int)p["HostTeam"]));
		Run("peer join Ann", "frames 2");
		Assert.Contains(map.name, Text(tab + "GameStatus"));
	}

	[Fact]
	public void OnlineMatch_OrdersGoToBothSides_ThePeerPlaysByRpc_AndItsLeavingGivesTheWin() {
		Run("scene CustomMapSelection", "frames 2", "click Content/UIMapInfo(Clone)");
		Connect(null);
		Run("click " + tab + "CreateCustom", "frames 5", "peer join Ann", "frames 2", "click " + tab + "StartGame", "frames 2", "peer ready",
			"frames 3", "click Canvas/UnitPool/UnitToken(Clone)", "frames 1", "click Canvas/ReadyButton", "frames 1", "peer ready", "frames 300",
			"set Canvas/DebugPanel/FastAnim on");
		Assert.Equal("Game", Scene);
		void Click(int x, int y) => Run($"cell {x} {y}", "mouse down 0", "frames 1", "mouse up 0", "frames 1");
		Unit Of(int view) => Unit.allUnits.Single(u => u.photonView.viewID == view);

		// Blue deploys its infantry (view 1003) and walks it a hex, and the map's infantry (1001) to the river
		Run("down Canvas/DeploymentPanel/List/UnitToken(Clone)");
		Click(0, 3);
		Click(0, 3);
		Click(1, 3);
		Click(2, 3);
		Click(4, 3);
		Assert.True(Logged("RPC MoveRPC(1, 3) to All on view 1003") && Logged("RPC MoveRPC(4, 3) to All on view 1001"));
		Assert.Equal((new Vector3Int(1, 3, 0), new Vector3Int(4, 3, 0)), (Of(1003).gridLoc, Of(1001).gridLoc));

		// Ann sets blue's goal; on her turn she deploys an infantry and walks it towards the river
		Run("peer rpc TurnManager SetVpGoal 0 3", "click Canvas/EndTurnButton", "frames 2", "peer rpc MapManager CreateUnitOnNetwork 10 1 8 4 2001",
			"peer rpc 2001 MoveRPC 6 4", "frames 2", "peer rpc TurnManager EndTurn", "frames 2");
		Assert.Equal((3, 0, new Vector3Int(6, 4, 0)), (Player.localPlayer.vpGoal, TurnManager.activePlayerIndex, Of(2001).gridLoc));

		// Blue crosses and attacks: 5 damage on plains, and the answer at the strength left; blue rolls both suppressions
		Click(4, 3);
		Click(5, 3);
		Click(6, 4);
		Assert.True(Logged($"RPC AttackRPC(2001, {Of(2001).suppression}, {Of(1001).suppression}) to All on view 1001"));
		int hp = Of(1001).currentHp;
		Assert.Equal((5, true), (Of(2001).currentHp, hp is 8 or 9));

		// Ann attacks back at full strength (2 damage) with her rolls, blue answers, and her turn ends into blue's
		Run("click Canvas/EndTurnButton", "frames 2");
		int suppression = Of(1001).suppression;
		Run("peer rpc 2001 AttackRPC 1001 2 1", "frames 2");
		Assert.Equal((suppression + 2, 1), (Of(1001).suppression, Of(2001).suppression));
		Run("peer rpc TurnManager EndTurn", "frames 2");
		Assert.Equal((hp - 2, true), (Of(1001).currentHp, Of(2001).currentHp < 5));
		Assert.True(Player.localPlayer.isMyTurn);

		Run("peer leave", "frames 5");
		Assert.True(Logged("RPC ResignRPC(0)"));
		Assert.True(Player.localPlayer.victorious);
	}

	[Fact]
	public void SteamFriendButton_JoinsTheRoomTheFriendMadeForUsBoth() {
		Steam("{\"id\": 5, \"name\": \"Ann\", \"playingThisGame\": true}", "{\"id\": 9, \"name\": \"Bob\"}");
		Connect();
		Run("frames 60"); // the friends list's first refresh, after a second
		Assert.Equal("Ann is online", Assert.Single(UnityEngine.Object.FindObjectsOfType<SteamFriendButton>()).GetComponent<Text>().text);
		// Both players name the private room by the sum of their Steam ids
		PhotonPeer.Host("Ann", "6", visible: false);
		Run("click SteamFriends/SteamFriendButton(Clone)", "frames 5");
		Assert.Equal("6", PhotonNetwork.room?.Name);
		Assert.False(PhotonNetwork.isMasterClient);
		Assert.Contains("Ann", Text(tab + "GameStatus"));
	}

	/// <summary>A version 3 map file named <paramref name="name"/>, by Ann, with a small preview.</summary>
	static void Map(string path, string name) {
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		using var w = new BinaryWriter(File.Create(path));
		w.Write((byte)3);
		w.Write(name);
		w.Write("Ann");
		w.Write(1600000000);
		w.Write(3);
		w.Write(new byte[] { 1, 2, 3 });
		w.Write(10);
	}

	static Transform Row(string creator) => Example.Commands.Find("MapList/Content").transform.Cast<Transform>()
		.Single(r => r.Find("Creator").GetComponent<Text>().text.StartsWith(creator));

	[Fact]
	public void Workshop_ListsSubscribedMaps_AndUploadsACustomMapAsANewItem() {
		string steam = Steam();
		Map(Path.Combine(steam, "workshop", "7", "hill.map"), "Hill");
		Map(Path.Combine(data, "Maps", "Custom", "mine.map"), "Mine");
		Run("scene CustomMapSelection", "frames 2");
		Assert.Equal("Hill", Row("Created by Ann").Find("MapName").GetComponent<Text>().text);
		Run("set MapTypes/Workshop off", "set MapTypes/Included off", "frames 1", "click Content/UIMapInfo(Clone)", "click UploadButton", "frames 3");
		string item = Path.Combine(steam, "workshop", "8");
		Assert.Equal(File.ReadAllBytes(Path.Combine(data, "Maps", "Custom", "mine.map")), File.ReadAllBytes(Path.Combine(item, "mine.map")));
		Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(Path.Combine(item, "preview.jpg")));
		Assert.Contains("\"Mine\"", File.ReadAllText(Path.Combine(item, "item.json")));
		Assert.False(Shown("WorkshopCurtain"));
	}

	[Fact]
	public void Win_AddsExperience_AndTheXpBarShowsTheNewRank() {
		Player.InitSinglePlayer();
		Run("scene Game Maps/Included/River Crossing.map", "frames 5");
		Assert.True(PlayFabManager.connected);
		Player.localPlayer.victoryPoints = Player.localPlayer.vpGoal;
		Run("frames 300");
		// 100 experience: rank (1 + sqrt(1 + 8 * 100 / 50)) / 2 = 2.56, up from rank 1
		Assert.Equal(100, PlayFabManager.accountExp);
		Assert.True(PlayFabManager.hasRankedUp);
		Assert.True(Shown("XpPanel"));
		Assert.Equal("2", Text("XpPanel/LevelText"));
		Assert.Equal(0.56f, Example.Commands.Find("XpSlider").GetComponent<Slider>().value, 0.01f);
	}

	public override void Dispose() {
		Environment.SetEnvironmentVariable("STEAM_STANDIN", steamStandin);
		base.Dispose();
	}
}
