// The menu jobs, played through the scenes as example/ builds them and driven by its typed commands: the main menu,
// the options, the map list and its management, the campaign and the requisition screen.
using System.IO;
using System.Linq;
using FMODUnity;
using I2.Loc;
using Strategy;
using Strategy.UI;
using Strategy.UI.Options;
using Strategy.UI.Requisition;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[Collection("engine")]
public class MenuJobTests : SceneTest {
	static int Score => PlayerPrefs.GetInt("MissionPoints", 0);
	static float Volume(string bus) { RuntimeManager.GetBus(bus).getVolume(out float v); return v; }

	[Fact]
	public void MainMenu_ShowsTheVersion_OpensTheOptions_AndConnectsFromTheMultiplayerTab() {
		string menu = Run("scene MainMenu", "frames 5", "print Canvas", "print Canvas-OptionsMenu(Clone)");
		Assert.Contains("Version [text \"Version 1.0.0\"", menu);
		Assert.Contains("Canvas-OptionsMenu(Clone) (inactive)", menu);
		foreach (string b in new[] { "Play", "Campaign", "CustomMaps", "AIvsAI", "Options" }) Assert.Contains(b + "Button [button", menu);

		string opened = Run("click Canvas/Buttons/OptionsButton", "frames 1", "print Canvas-OptionsMenu(Clone)");
		Assert.StartsWith("Canvas-OptionsMenu(Clone) [", opened);

		// The multiplayer tab: a click on its title connects
		Assert.Contains("Text [text \"Multiplayer\"]", Run("print MultiplayerTab/Title"));
		Assert.Equal("ServerStatus [text \"Status: ConnectedToMaster\"]", Line(Run("click MultiplayerTab/Title", "frames 60", "print MultiplayerTab/ServerStatus"), "ServerStatus"));
	}

	[Fact]
	public void Options_StoreAndApplyEverySetting_DeleteHeldResets_EscapeCloses() {
		Run("scene MainMenu", "frames 5", "click Canvas/Buttons/OptionsButton", "frames 1",
			"set Graphics/Resolution 1280x720", "set Graphics/FullScreen Full Screen");
		Assert.Equal((1280, 720, true), (Screen.width, Screen.height, Screen.fullScreen));
		Run("set Graphics/Windowed on", "set Graphics/Windowed off");
		Assert.False(Screen.fullScreen);
		Run("set Graphics/VSync 2", "set Graphics/Shadows Off", "set Graphics/Textures Quarter", "set Graphics/Language German",
			"set Sound/MasterVolume 40", "set Sound/AmbienceVolume 30", "set Sound/MusicVolume 20", "set Sound/SFXVolume 10",
			"set Game/PanSpeed 20", "set Game/AnimSpeed 5", "set Game/AttentiveCamera off", "set Game/EdgeScrolling off",
			"set Game/PlayerName Zed", "frames 1");

		Assert.Equal((2, ShadowQuality.Disable, 2), (QualitySettings.vSyncCount, QualitySettings.shadows, QualitySettings.masterTextureLimit));
		Assert.Equal("de", LocalizationManager.CurrentLanguageCode);
		Assert.Contains("Text [text \"Zufälliger Gegner\"", Run("print MultiplayerTab/Automatch"));
		Assert.Equal((0.4f, 0.3f, 0.2f, 0.1f), (Volume("bus:/Master"), Volume("bus:/Master/Ambience"), Volume("bus:/Master/Music"), Volume("bus:/Master/SFX")));
		Assert.Equal((2f, 0.5f, false, false, "Zed"), (CameraPanSpeed.value, GlobalAnimSpeed.value, AttentiveCamera.value, ScreenEdgeScrolling.value, PlayerName.playerName));
		Assert.Equal(string.Join("\n", "Ambience = 0.3", "AnimSpeed = 0.5", "AttentiveCamera = 0", "EdgePanning = 0", "Fullscreen = 1",
			"I2 Language = \"de\"", "Language = 1", "Master = 0.4", "Music = 0.2", "PanSpeed = 2", "PlayerName = \"Zed\"", "Resolution = 0", "SFX = 0.1",
			"ScreenHeight = 720", "ScreenMode = 1", "ScreenWidth = 1280", "ShadowQuality = 2", "TextureQuality = 2", "VSync = 2", ""), Run("print prefs").Replace("\r", ""));
		// A later login to the named account, with no name in memory or stored, brings the account's name back
		typeof(SolriVia.PlayFabManager).GetProperty("playerName").SetValue(null, null);
		PlayerPrefs.DeleteKey("PlayerName");
		SolriVia.PlayFabManager.instance.GetAccountInfo();
		Run("frames 1");
		Assert.Equal(("Zed", "Zed"), (SolriVia.PlayFabManager.playerName, PlayerPrefs.GetString("PlayerName")));

		// A restart on the same PlayerPrefs file: the language and the screen are in force before the options are opened
		Host.Reset();
		PlayerPrefs.Reload();
		Example.Program.Setup();
		string restarted = Run("scene MainMenu", "frames 5", "print MultiplayerTab/Automatch", "print Canvas-OptionsMenu(Clone)");
		Assert.Contains("Text [text \"Zufälliger Gegner\"", restarted);
		Assert.Contains("Canvas-OptionsMenu(Clone) (inactive)", restarted);
		Assert.Equal((1280, 720, false), (Screen.width, Screen.height, Screen.fullScreen));

		// Escape closes the menu; opening it again with Delete held puts every setting back to its default
		Run("click Canvas/Buttons/OptionsButton", "frames 1", "key down Escape", "frames 1", "key up Escape", "frames 1");
		Assert.Contains("Canvas-OptionsMenu(Clone) (inactive)", Run("print Canvas-OptionsMenu(Clone)"));
		Run("key down Delete", "frames 1", "click Canvas/Buttons/OptionsButton", "key up Delete", "frames 1");
		string reset = Run("print Canvas-OptionsMenu(Clone)");
		foreach (string shown in new[] { "VSync [dropdown 1", "Shadows [dropdown 0", "Textures [dropdown 0", "Language [dropdown 0", "FullScreen [dropdown 0",
			"MasterVolume [slider 75", "MusicVolume [slider 100", "PanSpeed [slider 10", "AnimSpeed [slider 10", "AttentiveCamera [toggle on",
			"EdgeScrolling [toggle on" })
			Assert.Contains(shown, reset);
		Assert.Equal(("en", 1, 0.75f, 1f), (LocalizationManager.CurrentLanguageCode, QualitySettings.vSyncCount, Volume("bus:/Master"), CameraPanSpeed.value));
		// The stored name is dropped; the PlayFab account (logged in on the device) keeps the name it was given
		Assert.Equal("none", PlayerPrefs.GetString("PlayerName", "none"));
		Assert.Contains($"PlayerName [input \"{PlayerName.playerName}\"", reset);
	}

	[Fact]
	public void MapList_ShowsIncludedAndCustomMapsWithTheirHeaders_AndTheTypeTogglesFilterThem() {
		File.Copy(Path.Combine(data, "Maps", "Included", "River Crossing.map"), Path.Combine(Directory.CreateDirectory(Path.Combine(data, "Maps", "Custom")).FullName, "Mine.map"));
		string Rows(params string[] lines) => string.Join(",", Run(lines.Append("frames 1").Append("print MapList/Content").ToArray())
			.Split('\n').Where(l => l.Contains("Creator")).Select(l => l.Contains("Included Map") ? "included" : l.Contains("Last saved by") ? "custom" : l.Trim()));

		Assert.Equal("custom,included", Rows("scene CustomMapSelection", "frames 2"));
		string list = Run("print MapList/Content");
		Assert.Contains("MapName [text \"River Crossing\"]", list);
		Assert.Matches("Date \\[text \"Last saved at .+\"\\]", list);
		Assert.Equal("custom", Rows("set MapTypes/Included off"));
		Assert.Equal("", Rows("set MapTypes/Custom off"));
		Assert.Equal("included", Rows("set MapTypes/Included on"));
	}

	[Fact]
	public void MapManagement_DuplicatesAndDeletesAMap() {
		string custom = Path.Combine(data, "Maps", "Custom", "Map 1.map");
		string buttons = Run("scene CustomMapSelection", "frames 2", "print Buttons", "click MapList/Content/UIMapInfo(Clone)", "print Buttons");
		Assert.Contains("DuplicateButton [button (not interactable)]", buttons);
		buttons = buttons.Substring(buttons.LastIndexOf("Buttons"));
		Assert.Contains("DuplicateButton [button]", buttons);
		Assert.Contains("DeleteButton [button (not interactable)]", buttons); // an included map can't be deleted

		Run("click Buttons/DuplicateButton", "frames 1");
		Assert.True(File.Exists(custom));
		string list = Run("print MapList/Content");
		Assert.Equal(2, list.Split('\n').Count(l => l.Contains("MapName [text \"River Crossing\"]")));
		Assert.Contains("Last saved by", list);

		Assert.Contains("DeleteButton [button]", Run("click MapList/Content/UIMapInfo(Clone)", "print Buttons/DeleteButton"));
		Run("click Buttons/DeleteButton", "frames 1");
		Assert.False(File.Exists(custom));
		Assert.Single(Run("print MapList/Content").Split('\n'), l => l.Contains("MapName"));
		buttons = Run("print Buttons"); // nothing selected: the deleted map can't be played or copied
		Assert.Contains("PlayButton [button (not interactable)]", buttons);
		Assert.Contains("DuplicateButton [button (not interactable)]", buttons);
	}

	[Fact]
	public void MapEditor_OpensTheSelectedMap_AndANewRandomOne() {
		Run("scene CustomMapSelection", "frames 2", "click MapList/Content/UIMapInfo(Clone)", "click Buttons/DuplicateButton", "frames 1",
			"click MapList/Content/UIMapInfo(Clone)", "click Buttons/EditButton", "frames 200");
		Assert.Equal("MapEditor", Scene);
		Assert.Contains("MapName [text \"River Crossing\"", Run("print Canvas"));
		string board = Run("print board");
		Assert.Contains("7,2 Plains unit ATGun red", board);

		Run("click Canvas/ExitButton", "frames 200");
		Assert.Equal("CustomMapSelection", Scene);
		Run("click Buttons/NewButton", "frames 200");
		Assert.Equal("MapEditor", Scene);
		Assert.True(Logged("this map is random"));
		Assert.Contains("MapName [text \"\"", Run("print Canvas"));
		string random = Run("print board");
		Assert.Contains("zone deploy blue", random);
		Assert.NotEqual(board, random);
	}

	[Fact]
	public void Campaign_PinsFollowTheScore_AMissionStartsAndItsWinRaisesTheScore_DeleteHeldWipesIt() {
		string pins = Run("scene CampaignMap", "frames 5", "print Pins");
		Assert.Contains("Pin-MISSION_01 [", pins);
		Assert.Contains("Pin-MISSION_02 (inactive)", pins);
		Assert.Contains("Pin-MISSION_02 [", Run("click CampaignDebug/Score1", "frames 5", "print Pins"));
		Assert.Contains("Pin-MISSION_02 (inactive)", Run("click CampaignDebug/Score0", "frames 5", "print Pins"));

		string panel = Run("enter Pins/Pin-MISSION_01", "mouse down 0", "frames 1", "mouse up 0", "frames 30", "print Canvas/MissionPanel");
		Assert.Contains("Name [text \"First Contact\"]", panel);
		Run("click Canvas/MissionPanel", "frames 200");
		Assert.Equal("Game", Scene);
		Assert.Contains("MapName [text \"First Contact\"", Run("print Canvas"));

		// The local player reaches its goal (playing to a win is the match's job): the mission is completed and the way
		// back leads to the campaign map
		Player.localPlayer.victoryPoints = Player.localPlayer.vpGoal;
		Assert.Equal((1, 1), (Score, PlayerPrefs.GetInt("MISSION_01_COMPLETE", 0)));
		Run("frames 120", "click Victory/EndGameButton", "frames 200");
		Assert.Equal("CampaignMap", Scene);
		pins = Run("frames 5", "print Pins");
		Assert.Contains("Pin-MISSION_02 [", pins);
		Assert.DoesNotContain("Star (inactive)", pins.Substring(0, pins.IndexOf("Pin-MISSION_02"))); // the first one done

		// Delete held through the first second after the campaign map opens wipes the score
		Run("key down Delete", "scene CampaignMap", "frames 70", "key up Delete", "frames 5");
		Assert.True(Logged("Wiping campaign score"));
		Assert.Equal(0, Score);
		Assert.Contains("Pin-MISSION_02 (inactive)", Run("print Pins"));
	}

	[Fact]
	public void Requisition_BuysWithinPointsAndLimits_RightClickRemoves_RandomFills_ReadyStartsTheGame() {
		Run("scene MainMenu", "frames 5", "click Canvas/Buttons/PlayButton", "frames 200");
		Assert.Equal("RequisitionMenu", Scene);
		// The pool's tokens are all "UnitToken(Clone)": name them by their unit so commands can reach each
		foreach (UnitToken t in Object.FindObjectsOfType<UnitToken>()) t.name = t.stats.name;
		string Points() => Line(Run("frames 1", "print Canvas/Points"), "Points");
		string Pool() => string.Join(",", Player.localPlayer.pool.Select(s => s.name.Substring(5)));

		Run(Enumerable.Repeat("click UnitPool/Unit-Artillery", 3).ToArray()); // limit 2, 3 points each
		Run(Enumerable.Repeat("click UnitPool/Unit-LightTank", 3).ToArray());
		Assert.Equal("Points [text \"5\"; DisplayPoints]", Points());
		Run(Enumerable.Repeat("click UnitPool/Unit-ATGun", 3).ToArray()); // 2 points each: the third is beyond the points left
		Assert.Equal("Points [text \"1\"; DisplayPoints]", Points());
		Assert.Equal("Artillery,Artillery,LightTank,LightTank,LightTank,ATGun,ATGun", Pool());
		Assert.Equal(7, Run("print Canvas/BluePool").Split('\n').Count(l => l.Contains("UnitToken")));

		Run("rclick UnitPool/Unit-Artillery", "frames 1");
		Assert.Equal("Points [text \"4\"; DisplayPoints]", Points());
		Assert.Equal(6, Run("print Canvas/BluePool").Split('\n').Count(l => l.Contains("UnitToken")));

		Run("click Canvas/RandomButton", "frames 60");
		foreach (Player p in Player.players) {
			Assert.InRange(p.forcePoints, 0, 2);
			Assert.All(p.pool.GroupBy(s => s), g => Assert.True(g.Count() <= g.Key.buyLimit, g.Key.name));
			Assert.Equal(20 - p.forcePoints, p.pool.Sum(s => s.pointCost));
		}
		Assert.True(Player.nonLocalPlayer.ready);

		Run("frames 1", "click Canvas/ReadyButton", "frames 200");
		Assert.Equal("Game", Scene);
		Assert.Matches("0 \"[^\"]*\" blue local vp 0/\\d+ .*ready True", Run("print players"));

		// A map of 30 points: the AI buys every unit type to its limit, 6 points are left, and it is readied still
		MapHeaderTests.WriteMap(data, "Maps/Custom/Big.map", 4, w => { w.Write(0); w.Write(30); });
		Run("scene CustomMapSelection", "frames 2", "click MapList/Content/UIMapInfo(Clone)", "click Buttons/PlayButton", "frames 300");
		Assert.Equal("RequisitionMenu", Scene);
		Assert.True(Player.nonLocalPlayer.ready);
	}

	public override void Dispose() {
		// The account's name given in the options and the experience of the campaign win
		foreach (var (name, value) in new (string, object)[] { ("playerName", null), ("accountExp", 0), ("previousAccountExp", 0) })
			typeof(SolriVia.PlayFabManager).GetProperty(name).SetValue(null, value);
		base.Dispose();
	}
}
