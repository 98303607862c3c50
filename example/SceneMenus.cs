// The menu scenes (MainMenu, CustomMapSelection, CampaignMap, RequisitionMenu), built in code as the scene files
// would hold them. A button whose scene wires it to a script's method calls that method; the menu buttons that only
// change scene (no script of src/ does it) fade and load as the game's own buttons do, through ScreenFader.
using FMODUnity;
using I2.Loc;
using SolriVia;
using Strategy;
using Strategy.UI;
using Strategy.UI.Campaign;
using Strategy.UI.Multiplayer;
using Strategy.UI.Options;
using Strategy.UI.Requisition;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static Example.Build;

namespace Example {
	static class SceneMenus {
		internal static void Register() {
			SceneManager.Register("MainMenu", MainMenu);
			SceneManager.Register("CustomMapSelection", CustomMapSelection);
			SceneManager.Register("CampaignMap", CampaignMap);
			SceneManager.Register("RequisitionMenu", RequisitionMenu);
		}

		static T PrefabOf<T>(string name) where T : Component => SceneGame.Stats<GameObject>(name)?.GetComponent<T>();

		static UnityAction Load(string scene, float time = 1.5f, string msg = "Loading...") => () => ScreenFader.FadeThenLoad(time, msg, scene);

		/// <summary>Camera, event system, palette and music: what every menu scene holds.</summary>
		static void Common(string music, bool camera = true) {
			if (camera) {
				GameObject cam = Obj("Main Camera");
				cam.tag = "MainCamera";
				Add<Camera>(cam);
			}
			Add<EventSystem>(Obj("EventSystem"));
			Add<GlobalColors>(Obj("GlobalColors"));
			Set(Add<SetMusicMix>(Obj("Music")), "musicEvent", music);
		}

		static Button ButtonField(Component owner, string field, Transform parent, string name, string label) {
			Button b = Button(parent, name, null, label);
			Set(owner, field, b);
			return b;
		}
		/// <summary>A button whose label is localized by term.</summary>
		static Button Localized(Button b, string term) {
			Add<Localize>(b.transform.Find("Text").gameObject).mTerm = term;
			return b;
		}
		static Button Tweened(Button b) {
			Set(Add<CustomTweeningEffect>(b.gameObject), "scaleMultiplier", Vector3.one * 1.1f);
			return b;
		}
		static void OptionsButton(Transform parent) => Add<OpenOptionsMenu>(Tweened(Button(parent, "OptionsButton", null, "Options")).gameObject);

		/// <summary>The team slider (0 blue, 1 red) with its label on the same object.</summary>
		static void TeamToggle(Transform parent) {
			Slider s = Slider(parent, "TeamToggle", 0, 1);
			s.wholeNumbers = true;
			Add<Text>(s.gameObject).text = "Blue";
			Add<PlayerTeamToggle>(s.gameObject);
		}

		/// <summary>The multiplayer tab: its own root (kept across scenes by the first tab to wake), with NetManager.</summary>
		static void MultiplayerTab() {
			RectTransform root = Canvas("MultiplayerCanvas");
			Add<NetManager>(root.gameObject);
			GameObject tab = UI("MultiplayerTab", root);
			((RectTransform)tab.transform).anchoredPosition = new Vector2(0, -320);
			Add<Image>(tab);
			MultiplayerTabManager m = Add<MultiplayerTabManager>(tab);
			// The title button comes first: the tab takes the first button in its children as its own
			Button title = Button(tab.transform, "Title", null, "");
			Set(m, "title", title.transform.Find("Text").GetComponent<Text>());
			Set(m, "toggleArrow", Image(title.transform, "Arrow"));
			Field(m, "serverStatus", tab.transform, "ServerStatus");
			Field(m, "numbersMarquee", tab.transform, "NumbersMarquee");
			Field(m, "gameStatus", tab.transform, "GameStatus");
			Localized(ButtonField(m, "automatch", tab.transform, "Automatch", "Random Opponent"), "MpTab/RANDOM_OPPONENT");
			Localized(ButtonField(m, "createCustom", tab.transform, "CreateCustom", "Create Custom Game"), "MpTab/CREATE_CUSTOM_GAME");
			Localized(ButtonField(m, "startGame", tab.transform, "StartGame", "Start Game"), "MpTab/START_GAME");
			Localized(ButtonField(m, "disconnect", tab.transform, "Disconnect", "Disconnect"), "MpTab/DISCONNECT");
			// The friends list refreshes itself and by a click on it
			GameObject friends = UI("SteamFriends", tab.transform);
			Add<Button>(friends);
			Set(Add<SteamFriendList>(friends), "prefab", PrefabOf<SteamFriendButton>("SteamFriendButton"));
		}

		static void MainMenu() {
			Common("event:/Music/Menu");

			// The tank driving past behind the menu (its animation calls Play and Stop)
			GameObject tank = Obj("MenuTank");
			tank.transform.position = new Vector3(0, 0, 8);
			Add<Animator>(tank);
			Add<VehicleRumble>(tank);
			Add<MeshRenderer>(Obj("Model", tank.transform));
			Add<StudioEventEmitter>(Obj("Engine", tank.transform)).Event = "event:/SFX/Vehicles/MenuTank";
			MainMenuTankFMODController tc = Add<MainMenuTankFMODController>(tank);
			Set(tc, "exhaust", Add<ParticleSystem>(Obj("Exhaust", tank.transform)));
			Set(tc, "speed", 1f);

			RectTransform c = SceneGame.HudCanvas("Canvas");
			Add<CanvasGroup>(c.gameObject);
			Add<ToggleCanvasGroup>(c.gameObject);
			Text title = Text(c, "Title", "Hex Strategy");
			Set(Add<GC_SetTextColour>(title.gameObject), "colourEnumMask", (int)ColourList.TextStandardWhite);
			Set(Add<DisplayVersionNumber>(Text(c, "Version").gameObject), "versionFile", SceneGame.Stats<TextAsset>("Version"));
			Add<CheckNewVersion>(Text(c, "NewVersion", "A new version is available").gameObject);

			Transform buttons = UI("Buttons", c).transform;
			Tweened(Button(buttons, "PlayButton", () => { Player.InitSinglePlayer(); MapManager.selectedMap = null; Load("RequisitionMenu")(); }, "Play"));
			Tweened(Button(buttons, "CampaignButton", Load("CampaignMap"), "Campaign"));
			Tweened(Button(buttons, "CustomMapsButton", Load("CustomMapSelection"), "Custom Maps"));
			Tweened(Button(buttons, "AIvsAIButton", () => { Player.InitZeroPlayer(); MapManager.selectedMap = null; Load("RequisitionMenu")(); }, "AI vs AI"));
			OptionsButton(buttons);
			TeamToggle(c);
			MultiplayerTab();
		}

		static void CustomMapSelection() {
			Common("event:/Music/Menu");
			RectTransform c = SceneGame.HudCanvas("Canvas");
			GameObject sel = UI("MapSelection", c);
			CustomMapManager cm = Add<CustomMapManager>(sel);

			// The list (LoadAllMaps is found in the manager's children) and its type toggles
			GameObject list = UI("MapList", sel.transform);
			LoadAllMaps lam = Add<LoadAllMaps>(list);
			Set(lam, "uiMapPrefab", PrefabOf<UIMapInfo>("UIMapInfo"));
			Set(lam, "contentParent", UI("Content", list.transform).transform);
			Transform types = UI("MapTypes", sel.transform).transform;
			foreach (var (name, type, on) in new[] { ("Included", MapType.included, MapTypeToggle.includedShown),
				("Custom", MapType.custom, MapTypeToggle.customShown), ("Workshop", MapType.workshop, MapTypeToggle.workshopShown) })
				Set(Add<MapTypeToggle>(Toggle(types, name, on).gameObject), "type", type);

			Transform bar = UI("Buttons", sel.transform).transform;
			Button play = ButtonField(cm, "play", bar, "PlayButton", "Play");
			Button edit = ButtonField(cm, "edit", bar, "EditButton", "Edit");
			Button dup = ButtonField(cm, "duplicate", bar, "DuplicateButton", "Duplicate");
			Button del = ButtonField(cm, "delete", bar, "DeleteButton", "Delete");
			Button up = ButtonField(cm, "upload", bar, "UploadButton", "Upload");
			Set(cm, "disabledUntilSelect", new[] { play, edit, dup, del, up });
			play.onClick.AddListener(cm.PlaySelectedMap);
			edit.onClick.AddListener(cm.EditSelectedMap);
			dup.onClick.AddListener(cm.DuplicateSelectedMap);
			del.onClick.AddListener(cm.DeleteSelectedMap);
			up.onClick.AddListener(cm.UploadSelectedMap);
			Button(bar, "NewButton", cm.CreateNewMap, "New Map");
			Button(bar, "BackButton", cm.ReturnToMainMenu, "Back");
			Set(cm, "bigPreview", UI("BigPreview", sel.transform).AddComponent<RawImage>());
			GameObject curtain = UI("WorkshopCurtain", sel.transform);
			Add<Image>(curtain);
			Text(curtain.transform, "Text", "Uploading to the Steam Workshop...");
			Set(cm, "workshopCurtain", curtain);

			TeamToggle(c);
			OptionsButton(c);
			MultiplayerTab();
		}

		static void CampaignMap() {
			Common("event:/Music/Campaign", false);

			// The camera rig that pans over the campaign map and zooms to a chosen pin
			SceneGame.Rig(new Vector3(0, 12, -8), new Vector3(0, 6, -4));

			// The canvas first: the pins' pings go under its pool as they wake
			RectTransform c = SceneGame.HudCanvas("Canvas");
			Add<CanvasManager>(c.gameObject);
			Set(Add<PinPingPool>(UI("PinPings", c).gameObject), "prefab", PrefabOf<PinPing>("PinPing"));

			GameObject panel = UI("MissionPanel", c);
			Add<Image>(panel);
			Add<Button>(panel);
			Add<CanvasGroup>(panel);
			MissionPanel mp = Add<MissionPanel>(panel);
			Field(mp, "nameText", panel.transform, "Name");
			Field(mp, "descText", panel.transform, "Description");
			Set(mp, "preview", UI("Preview", panel.transform).AddComponent<RawImage>());
			Text(panel.transform, "Hint", "Click to begin");

			// Two missions, the second unlocked by completing the first
			Transform pins = Obj("Pins").transform, markers = UI("NewMissionMarkers", c).transform;
			foreach (var (id, level, name, at) in new[] { ("MISSION_01", 0, "First Contact", new Vector3(-6, 0, -2)), ("MISSION_02", 1, "Hold the Ridge", new Vector3(5, 0, 3)) }) {
				GameObject p = Obj("Pin-" + id, pins);
				p.transform.position = at;
				Add<Collider>(p);
				Add<MeshRenderer>(Obj("Model", p.transform));
				SpriteRenderer cross = Add<SpriteRenderer>(Obj("Crosshair", p.transform)), star = Add<SpriteRenderer>(Obj("Star", p.transform));
				Text(p.transform, "Number");
				MissionPin pin = Add<MissionPin>(p);
				var m = new Mission { level = level, id = id };
				Set(m, "name", name);
				pin.mission = m;
				Set(pin, "crosshair", cross);
				Set(pin, "star", star);
				GameObject marker = Image(markers, "New-" + id).gameObject;
				Text(marker.transform, "Text", "New!");
				Set(Add<EnableAtMissionPoints>(marker), "pin", pin);
			}

			// Score buttons for trying the campaign out, and the way back
			Transform debug = UI("CampaignDebug", c).transform;
			for (int n = 0; n <= 2; n++) Set(Add<ResetMissionPoints>(Button(debug, "Score" + n, null, "Score " + n).gameObject), "num", n);
			Button(c, "BackButton", Load("MainMenu", 0.5f, ""), "Back");
			OptionsButton(c);
		}

		static void RequisitionMenu() {
			Common("event:/Music/Menu");
			RectTransform c = SceneGame.HudCanvas("Canvas");
			Add<ShowSelectedMapPreview>(UI("MapPreview", c).AddComponent<RawImage>().gameObject);
			Add<UIMapNameDisplay>(Text(c, "MapName", "Random Map").gameObject);

			// The armies first, so the manager has its pools to fill as it wakes
			Transform blue = UI("BluePool", c).transform, red = UI("RedPool", c).transform;
			GameObject pool = UI("UnitPool", c);
			Add<PhotonView>(pool);
			ReqMenuManager rm = Add<ReqMenuManager>(pool);
			Set(rm, "tokenPrefab", PrefabOf<UnitToken>("UnitToken"));
			Set(rm, "statsList", System.Array.ConvertAll(new[] { "Unit-Infantry", "Unit-Artillery", "Unit-LightTank", "Unit-ATGun" }, SceneGame.Stats<UnitStats>));
			Set(rm, "bluePool", blue);
			Set(rm, "redPool", red);

			GameObject info = UI("PoolUnitInfoPanel", c);
			Add<Image>(info);
			Add<CanvasGroup>(info);
			PoolUnitInfoPanel ip = Add<PoolUnitInfoPanel>(info);
			Set(ip, "portrait", Image(info.transform, "Portrait"));
			Set(ip, "localizedName", Add<Localize>(Text(info.transform, "Name").gameObject));
			Set(ip, "localizedDescription", Add<Localize>(Text(info.transform, "Description").gameObject));
			foreach (var (f, n) in new[] { ("unitCost", "Cost"), ("health", "Health"), ("range", "Range"), ("move", "Move"),
				("armour", "Armour"), ("armourPen", "ArmourPen"), ("indirect", "Indirect") })
				Field(ip, f, info.transform, n);

			Add<DisplayPoints>(Text(c, "Points").gameObject);
			Add<ReqTimer>(Text(c, "Timer").gameObject);
			Button random = Button(c, "RandomButton", rm.RandomizeButton, "Random");
			Tweened(random);
			GameObject ready = UI("ReadyButton", c);
			Add<Image>(ready);
			Add<Text>(ready).text = "Ready";
			Add<Button>(ready);
			Add<PhotonView>(ready);
			Add<ReqReadyButton>(ready);
			Add<CustomTweeningEffect>(ready);
			Add<ExitGameButton>(Button(c, "BackButton", null, "Back").gameObject);
			OptionsButton(c);

			// The two commanders looking on
			SceneGame.Commanders();
		}
	}
}
