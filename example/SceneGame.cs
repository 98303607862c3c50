// The "Game" scene (a match), built in code as the scene file would hold it. The objects are added in the order the
// scripts must start in: TurnManager makes the players before MapManager loads the map's units and zones.
using I2.Loc;
using SolriVia;
using Strategy;
using Strategy.AI;
using Strategy.UI;
using Strategy.UI.Options;
using Strategy.UI.Requisition;
using Strategy.Tests;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static Example.Build;

namespace Example {
	/// <summary>
	/// Builds the Game scene and its test scenes from code. The ai and random settings are read
	/// while a scene is built, so they must be set before the next Game scene is built; Board
	/// clears random again once it has used it.
	/// </summary>
	static class SceneGame {
		/// <summary>The AI module the next Game scene's TurnManager uses: "Zac1" for AIModule_Zac1, else AIModule_Cal1.</summary>
		internal static string ai = "Cal1";
		/// <summary>Set by the scene command: the next board is generated (HexGenerator.randomMap, which the old
		/// scene's generator clears when it goes, is set while the new scene is built).</summary>
		internal static bool random;

		/// <summary>
		/// Puts both settings back to their defaults (Cal1, no generated board) before registering,
		/// so a new registration never keeps a choice from an earlier one. The "Game" builder and
		/// every "Test-" scene share Build.
		/// </summary>
		internal static void Register() {
			ai = "Cal1";
			random = false;
			SceneManager.Register("Game", Build);
			RegisterTests();
		}

		/// <summary>A stat block of src/Resources.</summary>
		internal static T Stats<T>(string name) where T : Object {
			// Resources.Load gives null for a missing name. The error is only logged and the null
			// is returned, so the caller's field or array entry stays empty and the build goes on.
			T s = Resources.Load<T>(name);
			if (!s) Debug.LogError("Example: no resource " + name);
			return s;
		}

		internal static readonly string[] hexNames = { "Hex-Plains", "Hex-Forest", "Hex-Hill", "Hex-Lake", "Hex-Line-River" };
		internal static readonly string[] unitNames = { "Unit-Infantry", "Unit-Artillery", "Unit-LightTank", "Unit-ATGun" };
		internal static readonly string[] zoneNames = { "Zone-Deploy", "Zone-Supply", "Zone-Victory", "Zone-Tutorial" };

		/// <summary>
		/// Loads one asset per name in the same order, so entry i of the result belongs to
		/// names[i]. A missing asset leaves null at its index and does not shift later entries.
		/// </summary>
		static T[] All<T>(string[] names) where T : Object => System.Array.ConvertAll(names, Stats<T>);

		/// <summary>Grid, board parents, MapManager and HexGenerator (shared with the map editor scene).</summary>
		internal static MapManager Board() {
			Add<Grid>(Obj("Grid"));
			Transform board = Obj("Board").transform;
			MapManager mm = Add<MapManager>(Obj("MapManager"));
			Add<PhotonView>(mm.gameObject);
			mm.hexPrefab = Prefabs.hex;
			mm.unitPrefab = Prefabs.unit;
			mm.zonePrefab = Prefabs.zone;
			mm.hexParent = Obj("Hexes", board).transform;
			mm.unitParent = Obj("Units", board).transform;
			mm.zoneParent = Obj("Zones", board).transform;
			// Each stat array keeps the order of its names list above; for unitStats that is
			// infantry, artillery, light tank, AT gun.
			mm.hexStats = All<HexStats>(hexNames);
			mm.unitStats = All<UnitStats>(unitNames);
			mm.zoneStats = All<ZoneStats>(zoneNames);

			HexGenerator gen = Add<HexGenerator>(Obj("HexGenerator", board));
			// Repeated entries weight the set: of its eight entries three are plains and two are
			// forest, while hill, lake and river appear once each.
			Set(gen, "tileSet", All<HexStats>(new[] { "Hex-Plains", "Hex-Plains", "Hex-Plains", "Hex-Forest", "Hex-Forest", "Hex-Hill", "Hex-Lake", "Hex-Line-River" }));
			Set(gen, "deployZoneStats", Stats<ZoneStats>("Zone-Deploy"));
			// The flag is only raised here, never lowered, because lowering it is left to the old
			// scene's generator. random is then cleared, so only the first Board call after a
			// scene command raises it.
			if (random) HexGenerator.randomMap = true;
			random = false;
			return mm;
		}

		/// <summary>The camera rig: the main camera between its zoomed-out (up) and zoomed-in (down) places.</summary>
		internal static CamRig Rig(Vector3 upAt, Vector3 downAt) {
			GameObject rig = Obj("CamRig");
			CamRig cr = Add<CamRig>(rig);
			// Both places are children of the rig, so their positions are local to it. The up
			// place looks down more steeply (55 degrees) than the down place (45 degrees).
			Transform up = Obj("CamUp", rig.transform).transform, down = Obj("CamDown", rig.transform).transform;
			up.localPosition = upAt;
			up.localRotation = Quaternion.Euler(55, 0, 0);
			down.localPosition = downAt;
			down.localRotation = Quaternion.Euler(45, 0, 0);
			Set(cr, "camUpTransform", up);
			Set(cr, "camDownTransform", down);
			GameObject cam = Obj("Main Camera", rig.transform);
			// The MainCamera tag is what lets Camera.main find this camera.
			cam.tag = "MainCamera";
			Add<Camera>(cam);
			// The camera starts at the zoomed-out place, copying that place's local position and
			// rotation.
			cam.transform.localPosition = up.localPosition;
			cam.transform.localRotation = up.localRotation;
			return cr;
		}

		/// <summary>The camera rig, the event system, the line pools, colours and music.</summary>
		internal static CamRig World(string music) {
			// Up sits 9 above and 6 behind the rig's origin and down sits 4 above and 3.5 behind,
			// so zooming in roughly halves the camera's distance from the origin (about 10.8 to
			// 5.3).
			CamRig cr = Rig(new Vector3(0, 9, -6), new Vector3(0, 4, -3.5f));
			Add<EventSystem>(Obj("EventSystem"));
			Add<MovePathPool>(Obj("MovePathPool"));
			Add<AttackArcPool>(Obj("AttackArcPool"));
			Add<PerimeterPool>(Obj("PerimeterPool"));
			Add<GlobalColors>(Obj("GlobalColors"));
			// The caller's music event path, such as "event:/Music/Battle" from Build, is stored
			// in SetMusicMix's musicEvent field.
			Set(Add<SetMusicMix>(Obj("Music")), "musicEvent", music);
			return cr;
		}

		/// <summary>A UI root like a scene's canvas: CanvasManager needs its size.</summary>
		internal static RectTransform HudCanvas(string name) {
			RectTransform c = Canvas(name);
			// Every canvas made here gets the same fixed 1920 by 1080 size.
			c.sizeDelta = new Vector2(1920, 1080);
			Add<DefineMe.UIScale>(c.gameObject);
			return c;
		}

		/// <summary>
		/// Makes a child Image with the given name under parent, stores it in owner's named field
		/// and returns it, so the caller can style it further (Victory does this with the
		/// background).
		/// </summary>
		static Image ImageField(Component owner, string field, Transform parent, string name) {
			Image i = Image(parent, name);
			Set(owner, field, i);
			return i;
		}
		/// <summary>
		/// Puts a Localize component on the text's own object and returns it, so the caller can
		/// hand it to a panel's localized field.
		/// </summary>
		static Localize Localized(Text t) => Add<Localize>(t.gameObject);
		/// <summary>
		/// Adds a colour component of type T and stores the ColourList value, cast to its int, in
		/// colourEnumMask.
		/// </summary>
		static T Colour<T>(GameObject g, ColourList c) where T : GlobalColorEnum {
			T gc = Add<T>(g);
			Set(gc, "colourEnumMask", (int)c);
			return gc;
		}

		/// <summary>
		/// Builds the whole match. The test scenes call it too, after choosing the map, so anything
		/// added here also appears in every test.
		/// </summary>
		static void Build() {
			// Match logic: players first (TurnManager), then the board
			GameObject tm = Obj("TurnManager");
			TurnManager turns = Add<TurnManager>(tm);
			Add<PhotonView>(tm);
			// Both AI modules live on one child of TurnManager. Only the one picked below is
			// handed to TurnManager as activeAIModule.
			GameObject aiObj = Obj("AI", tm.transform);
			AIModule cal = Add<AIModule_Cal1>(aiObj), zac = Add<AIModule_Zac1>(aiObj);
			// The comparison is exact: "Zac1" picks Zac1, and any other value, even "zac1" or an
			// empty string, gives Cal1.
			turns.activeAIModule = ai == "Zac1" ? zac : cal;
			Board();
			World("event:/Music/Battle");
			Add<AnalyticsManager>(Obj("AnalyticsManager"));

			// World pieces that follow the mouse and the selection
			GameObject cursor = Obj("Cursor");
			Add<CursorHoneycomb>(cursor);
			Add<MeshRenderer>(Obj("Honeycomb", cursor.transform));
			GameObject ring = Obj("SelectionRing");
			Add<SelectedUnitRing>(ring);
			Add<MeshRenderer>(Obj("Ring", ring.transform));

			Commanders();

			// The HUD
			RectTransform hud = HudCanvas("Canvas");
			Add<CanvasManager>(hud.gameObject);
			Add<CanvasGroup>(hud.gameObject);
			Add<ToggleCanvasGroup>(hud.gameObject);
			Transform floating = UI("FloatingUI", hud).transform;
			// Fetches the CanvasManager added above so its prefab and parent fields can be set.
			CanvasManager cm = hud.GetComponent<CanvasManager>();
			Set(cm, "floatingUnitUIPrefab", Prefabs.floatingUnitUI);
			Set(cm, "floatingNumberPrefab", Prefabs.floatingDamageNumber);
			Set(cm, "floatingUiParent", floating);

			// The selection and hover panels are built by the same method and differ only in their
			// object names.
			UnitPanel(hud, "UnitPanel-Selection");
			UnitPanel(hud, "UnitPanel-Hover");
			TerrainPanel(hud, "TerrainPanel-Selection");
			TerrainPanel(hud, "TerrainPanel-Hover");
			CombatPanel(hud);
			TooltipPanel(hud);
			TurnPieces(hud);
			Emotes(hud);
			Deployment(hud);
			DebugPanel(hud);

			// Both buttons are made with no listener (null). ExitGameButton and OpenOptionsMenu
			// are then added to their objects.
			Button exit = Button(hud, "ExitButton", null, "Exit");
			Add<ExitGameButton>(exit.gameObject);
			Button options = Button(hud, "OptionsButton", null, "Options");
			Add<OpenOptionsMenu>(options.gameObject);

			// Built after every other panel, so it is the HUD's last child. Unity UI draws later
			// siblings over earlier ones, so this overlay covers the rest of the HUD.
			Victory(hud);
		}

		/// <summary>
		/// Makes a Blue and a Red commander under one CommanderManager. Each one loads the stat
		/// asset named after its team, such as "Commander-Blue", and gets its own camera child and
		/// a speech bubble.
		/// </summary>
		internal static void Commanders() {
			GameObject root = Obj("Commanders");
			Add<CommanderManager>(root);
			foreach (string team in new[] { "Blue", "Red" }) {
				GameObject c = Obj("Commander-" + team, root.transform);
				Add<Animator>(c);
				Commander co = Add<Commander>(c);
				co.stats = Stats<CommanderStats>("Commander-" + team);
				Add<Camera>(Obj("Cam", c.transform));
				GameObject bubble = UI("Bubble", c.transform);
				Set(co, "cg", Add<CanvasGroup>(bubble));
				Set(co, "speechBubble", Add<Image>(bubble));
				// The bubble's CanvasGroup, Image and Text fill the commander's cg, speechBubble
				// and text fields.
				Field(co, "text", bubble.transform, "Text");
			}
		}

		static void UnitPanel(Transform hud, string name) {
			GameObject p = UI(name, hud);
			// The panel's grey comes from a GC_SetImageColour set to UIPrimaryPanelGrey; the Image
			// it colours is added right after, on the same object.
			Colour<GC_SetImageColour>(p, ColourList.UIPrimaryPanelGrey);
			Add<Image>(p);
			UnitPanel up = Add<UnitPanel>(p);
			// The name text fills the unitName field, and its Localize component fills the
			// localizedName field.
			Set(up, "localizedName", Localized(Field(up, "unitName", p.transform, "Name")));
			ImageField(up, "portrait", p.transform, "Portrait");
			ImageField(up, "healthBar", p.transform, "HealthBar");
			ImageField(up, "healthCircle", p.transform, "HealthCircle");
			Field(up, "fightStr", p.transform, "FightStr");
			Field(up, "hp", p.transform, "HP");
			Field(up, "move", p.transform, "Move");
			Field(up, "range", p.transform, "Range");
			// The indirect and armour values each sit inside their own panel object. Both the
			// panel and its text are handed to UnitPanel.
			GameObject ind = UI("IndirectPanel", p.transform), arm = UI("ArmourPanel", p.transform);
			Set(up, "indirectPanel", ind);
			Set(up, "armourPanel", arm);
			Field(up, "indirect", ind.transform, "Indirect");
			Field(up, "armour", arm.transform, "Armour");
			// Both sliders run from 0 to 10.
			Set(up, "fightSlider", Slider(p.transform, "FightSlider", 0, 10));
			Set(up, "fullSlider", Slider(p.transform, "FullSlider", 0, 10));
			Transform badges = UI("Badges", p.transform).transform;
			// Each pair gives the UnitPanel field and the buff name. For example, "Fury" makes a
			// child image named "Fury", loads "Buff-Fury" for its tooltip and stores the image's
			// object in furyBadge.
			foreach (var (field, buff) in new[] { ("furyBadge", "Fury"), ("flankerBadge", "Flanker"), ("deploysBadge", "Deploys"),
				("indirectBadge", "Indirect"), ("armourBadge", "Armour"), ("antiArmourBadge", "AntiArmour") }) {
				Image b = Image(badges, buff);
				Set(Add<TooltipTrigger>(b.gameObject), "buffBadge", Stats<BuffBadge>("Buff-" + buff));
				Set(up, field, b.gameObject);
			}
		}

		static void TerrainPanel(Transform hud, string name) {
			GameObject p = UI(name, hud);
			Add<Image>(p);
			TerrainPanel tp = Add<TerrainPanel>(p);
			Set(tp, "localizedName", Localized(Field(tp, "terrainName", p.transform, "Name")));
			Field(tp, "elevation", p.transform, "Elevation");
			Field(tp, "cover", p.transform, "Cover");
			Field(tp, "cost", p.transform, "Cost");
		}

		static void CombatPanel(Transform hud) {
			GameObject p = UI("CombatPanel", hud);
			CombatPanel cp = Add<CombatPanel>(p);
			// Child names are the field names with the first letter raised: "attack" becomes
			// "Attack" and "leftSkull" becomes "LeftSkull". Each name must be non-empty for f[0]
			// to exist.
			foreach (string f in new[] { "attack", "counter", "outcome" }) Field(cp, f, p.transform, char.ToUpper(f[0]) + f.Substring(1));
			foreach (string f in new[] { "leftSkull", "rightSkull", "outcomeBg" }) ImageField(cp, f, p.transform, char.ToUpper(f[0]) + f.Substring(1));
			GameObject cmp = UI("Comparisons", p.transform);
			Set(cp, "comparisons", Add<CanvasGroup>(cmp));
			// Each comparison has a text and an image. For example, "attackDR" fills the attackDR
			// field from child "AttackDR" and the attackDRImg field from "AttackDRImg", both under
			// Comparisons.
			foreach (string f in new[] { "attackDR", "attackPen", "counterDR", "counterPen" }) {
				string n = char.ToUpper(f[0]) + f.Substring(1);
				Field(cp, f, cmp.transform, n);
				ImageField(cp, f + "Img", cmp.transform, n + "Img");
			}
		}

		static void TooltipPanel(Transform hud) {
			GameObject p = UI("TooltipPanel", hud);
			Add<Image>(p);
			TooltipPanel tp = Add<TooltipPanel>(p);
			ImageField(tp, "icon", p.transform, "Icon");
			Set(tp, "localizedTitle", Localized(Field(tp, "title", p.transform, "Title")));
			Set(tp, "localizedDesc", Localized(Field(tp, "desc", p.transform, "Desc")));
		}

		/// <summary>End turn button, timer, ribbon, objective and turn texts, victory points and stars, turn highlights.</summary>
		static void TurnPieces(Transform hud) {
			GameObject end = UI("EndTurnButton", hud);
			Add<Image>(end);
			Add<Text>(end);
			Add<Button>(end);
			Add<EndTurnButton2>(end);
			Add<CustomTweeningEffect>(end);
			// Tooltip is a plain object, not a component, so it is built with new. Its title and
			// desc are set, and then it is stored in the trigger's tooltip field.
			var tip = new Tooltip();
			Set(tip, "title", "End Turn");
			Set(tip, "desc", "Ends your turn (End key).");
			Set(Add<TooltipTrigger>(end), "tooltip", tip);
			// The Glow image is a child of the button but is stored in no field.
			Image(end.transform, "Glow");

			Add<TurnTimer>(Text(hud, "TurnTimer").gameObject);
			GameObject ribbon = UI("TurnRibbon", hud);
			Add<CanvasGroup>(ribbon);
			Add<Image>(ribbon);
			Add<TurnRibbon>(ribbon);
			Text(ribbon.transform, "Title");
			Add<DisplayObjectiveText>(Text(hud, "ObjectiveText").gameObject);
			Text turn = Text(hud, "TurnNumber");
			Add<DisplayTurnNumber>(turn.gameObject);
			Colour<GC_SetTextColour>(turn.gameObject, ColourList.TextStandardWhite);
			Add<UIMapNameDisplay>(Text(hud, "MapName").gameObject);
			// The enum's name goes into the object names, so Team.blue makes "VictoryPoints-blue"
			// and "VictoryStars-blue". DisplayVictoryPoints takes the team as an int index, while
			// DisplayVictoryStars takes the Team itself.
			foreach (Team team in new[] { Team.blue, Team.red }) {
				Set(Add<DisplayVictoryPoints>(Text(hud, "VictoryPoints-" + team).gameObject), "index", (int)team);
				GameObject stars = UI("VictoryStars-" + team, hud);
				Set(Add<DisplayVictoryStars>(stars), "team", team);
				// Each team gets three stars, named Star0 to Star2, each an Image with a
				// VictoryStar.
				for (int i = 0; i < 3; i++) Add<VictoryStar>(Image(stars.transform, "Star" + i).gameObject);
			}
			Add<HighlightOnPlayerTurn>(Image(hud, "Highlight-Local").gameObject);
			// The two highlights share one script. The second sets otherPlayer to true, and the
			// first keeps the field's default.
			Set(Add<HighlightOnPlayerTurn>(Image(hud, "Highlight-Other").gameObject), "otherPlayer", true);
		}

		static void Emotes(Transform hud) {
			GameObject panel = UI("EmotePanel", hud);
			Add<PhotonView>(panel);
			EmoteManager em = Add<EmoteManager>(panel);
			string[] names = { "Oops", "Wow", "Greetings", "WellPlayed", "Thanks", "Threat" };
			// i is passed to Call while the loop runs, so each button keeps its own index (0 for
			// "Oops" up to 5 for "Threat"), not the value i has after the loop ends.
			for (int i = 0; i < names.Length; i++) Button(panel.transform, names[i], Call(em, "Emote", i), names[i]);
			// EmoteButton sits on the HUD, not inside the panel, and is stored in EmoteManager's
			// button field. Clicking it calls TogglePanel.
			Set(em, "button", Button(hud, "EmoteButton", em.TogglePanel, "Emotes"));
		}

		static void Deployment(Transform hud) {
			GameObject panel = UI("DeploymentPanel", hud);
			DeploymentUI d = Add<DeploymentUI>(panel);
			Set(d, "listParent", UI("List", panel.transform).transform);
			Set(d, "tokenPrefab", Prefabs.unitToken);
			Add<DeploymentHoverIcon>(Image(hud, "DeploymentHoverIcon").gameObject);
		}

		static void DebugPanel(Transform hud) {
			GameObject panel = UI("DebugPanel", hud);
			DebugTogglesUI d = Add<DebugTogglesUI>(panel);
			// Wraps a parameterless toggle method as the toggle's bool listener and drops the new
			// value, so each change calls the method once. Each toggle starts at the matching
			// static flag of DebugTogglesUI.
			void T(string name, bool on, UnityEngine.Events.UnityAction call) => Toggle(panel.transform, name, on).onValueChanged.AddListener(_ => call());
			T("Grid", DebugTogglesUI.showGrid, d.ToggleGrid);
			T("Coords", DebugTogglesUI.showCoords, d.ToggleCoords);
			T("PathCosts", DebugTogglesUI.showPathCost, d.TogglePathCosts);
			T("Vision", DebugTogglesUI.showVision, d.ToggleVisionCosts);
			T("Fog", DebugTogglesUI.showFog, d.ToggleFogOfWar);
			T("FastAnim", DebugTogglesUI.fastAnim, d.ToggleFastAnim);
			T("TurnTimer", DebugTogglesUI.turnTimer, d.ToggleTurnTimer);
			Add<FPS>(Text(panel.transform, "FPS").gameObject);
			// The EditorOnly text carries the caption "Editor build" and an EnableInEditor
			// component.
			Add<EnableInEditor>(Text(panel.transform, "EditorOnly", "Editor build").gameObject);
		}

		static void Victory(Transform hud) {
			GameObject v = UI("Victory", hud);
			Add<CanvasGroup>(v);
			VictoryManager vm = Add<VictoryManager>(v);
			Image bg = ImageField(vm, "background", v.transform, "Background");
			// Black at 60 percent opacity, behind the banners.
			bg.color = new Color(0, 0, 0, .6f);
			ImageField(vm, "victoryBanner", v.transform, "VictoryBanner");
			ImageField(vm, "defeatBanner", v.transform, "DefeatBanner");
			// The end game button has an empty label and gets no listener from this code.
			Set(vm, "endGameButton", Button(v.transform, "EndGameButton", null, ""));
			GameObject xp = UI("XpPanel", v.transform);
			Set(vm, "xpPanel", xp);
			Field(vm, "xpText", xp.transform, "XpText");
			Field(vm, "levelText", xp.transform, "LevelText");
			Set(vm, "xpSlider", Slider(xp.transform, "XpSlider"));
			GameObject noXp = UI("NoXpPanel", v.transform);
			// NoXpPanel's text is given its caption here.
			Text(noXp.transform, "Text", "Sign in to earn experience");
			Set(vm, "noXpPanel", noXp);
		}

		// Test scenes: the scripts of src/Tests on a match of the included map, each reporting through IntegrationTest
		// under the scene's name. The scene files placed their units and hexes in the inspector; here TestScene points
		// the scripts at the map's units and hexes once the map has loaded, then enables them.

		internal const string testMap = "Maps/Included/River Crossing.map";

		/// <summary>
		/// Looks up a hex by its x and y in HexGrid.table, with z fixed at 0. Gives null when no
		/// hex is there.
		/// </summary>
		static Hex HexAt(int x, int y) => HexGrid.table.TryGetValue(new Vector3Int(x, y, 0), out Hex h) ? h : null;

		/// <summary>
		/// The test script is added disabled, so its Start and Update wait until TestScene enables
		/// it after setup.
		/// </summary>
		static T Test<T>(GameObject g) where T : Behaviour {
			T t = Add<T>(g);
			t.enabled = false;
			return t;
		}

		/// <summary>
		/// Each test registers as "Test-" plus its name. The scene seeds Unity's random numbers
		/// with 103 and selects the included map before Build, so every run builds the same match;
		/// it then adds a Test object whose TestScene the build callback fills.
		/// </summary>
		static void RegisterTest(string name, System.Action<GameObject, TestScene> build) => SceneManager.Register("Test-" + name, () => {
			Random.InitState(103);
			MapManager.selectedMap = LoadAllMaps.LoadMapFile(testMap, MapType.included);
			Build();
			GameObject t = Obj("Test");
			// TestScene is added before the callback adds the test scripts, and the callback
			// receives it so it can set setup.
			build(t, Add<TestScene>(t));
		});

		static void RegisterTests() {
			// The blue infantry walks one plains hex: AssertUnitLocation passes.
			RegisterTest("UnitMoveOrder", (g, ts) => {
				Add<InitTestPlayers>(g);
				TestUnitMoveOrder move = Test<TestUnitMoveOrder>(g);
				AssertUnitLocation at = Test<AssertUnitLocation>(g);
				// setup runs from TestScene.Start, so the units and hexes are looked up then, not
				// while the scene is built.
				ts.setup = () => {
					// The blue infantry is expected on hex (2, 3). It is ordered to (3, 3), and
					// the assertion checks that it stands there with 1 move point spent.
					Unit u = HexAt(2, 3).unit;
					Set(move, "unit", u);
					Set(move, "destination", HexAt(3, 3));
					Set(at, "unit", u);
					Set(at, "location", HexAt(3, 3));
					Set(at, "movePointsSpent", 1);
				};
			});
			// The blue infantry attacks a red infantry placed next to it; it takes one back: AssertUnitHealth passes.
			RegisterTest("UnitAttackOrder", (g, ts) => {
				Add<InitTestPlayers>(g);
				TestUnitAttackOrder attack = Test<TestUnitAttackOrder>(g);
				AssertUnitHealth health = Test<AssertUnitHealth>(g);
				ts.setup = () => {
					Unit u = HexAt(2, 3).unit;
					// A red infantry is made on hex (3, 3), beside the attacker on (2, 3), using
					// MapManager's unit prefab and unit parent.
					Unit target = Unit.Create(MapManager.instance.unitPrefab, Stats<UnitStats>("Unit-Infantry"), Team.red, new Vector3Int(3, 3, 0), 0, MapManager.instance.unitParent);
					Set(attack, "unit", u);
					Set(attack, "target", target);
					Set(health, "units", new[] { u, target });
					// R builds a MinMaxRange by setting its rangeStart and rangeEnd.
					MinMaxRange R(float a, float b) { var r = new MinMaxRange(); Set(r, "rangeStart", a); Set(r, "rangeEnd", b); return r; }
					// The ranges follow the order of units: the attacker must end with 8 to 9
					// health and the target with 4 to 6.
					Set(health, "healthRanges", new[] { R(8, 9), R(4, 6) });
				};
			});
			// Fog of war: near the blue units is seen, the red side is not.
			RegisterTest("TerrainVisible", (g, ts) => {
				Add<InitTestPlayers>(g);
				AssertTerrainVisible v = Test<AssertTerrainVisible>(g);
				ts.setup = () => {
					Set(v, "visible", new[] { HexAt(2, 3), HexAt(3, 3), HexAt(2, 5) });
					Set(v, "invisible", new[] { HexAt(7, 4), HexAt(9, 0) });
				};
			});
			// Two AI players play the match out; with this seed blue wins.
			RegisterTest("BeginAIGame", (g, ts) => {
				// This test adds no InitTestPlayers and sets no setup, so its TestScene only
				// enables the scripts. The assertion expects player id 0 to win.
				Add<TestBeginAIGame>(g);
				AssertPlayerVictorious win = Test<AssertPlayerVictorious>(g);
				Set(win, "playerId", 0);
			});
		}
	}

	/// <summary>Points a test scene's scripts at the loaded map (its setup) and enables them.</summary>
	class TestScene : MonoBehaviour {
		/// <summary>
		/// Stays null when a test needs no lookups, as in BeginAIGame; the ?. call in Start then
		/// does nothing.
		/// </summary>
		internal System.Action setup;
		void Start() {
			setup?.Invoke();
			// Enables every Behaviour on this object, including the test scripts that Test added
			// disabled, once setup has pointed them at the map.
			foreach (Behaviour b in GetComponents<Behaviour>()) b.enabled = true;
		}
	}
}
