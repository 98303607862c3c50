// The game's prefabs, made in code as the prefab files would hold them and registered as resources: the ones
// scripts of src/ load by Resources.Load, and the ones scenes or stat blocks reference by name.
using SolriVia;
using Strategy;
using Strategy.UI;
using Strategy.UI.Multiplayer;
using Strategy.UI.Requisition;
using UnityEngine;
using UnityEngine.UI;
using static Example.Build;

namespace Example {
	static class Prefabs {
		internal static Hex hex;
		internal static Unit unit;
		internal static Zone zone;
		internal static UnitToken unitToken;
		internal static UIMapInfo uiMapInfo;
		internal static FloatingUnitUI floatingUnitUI;
		internal static FloatingDamageNumber2d floatingDamageNumber;
		internal static PinPing pinPing;
		internal static SteamFriendButton steamFriendButton;

		/// <summary>A renderer child named "Model" (what fog of war and the materials act on).</summary>
		static MeshRenderer Model(Transform parent, string name = "Model") => Make<MeshRenderer>(name, parent);

		static T Line<T>(string name) where T : Component {
			GameObject g = Prefab(name);
			Add<LineRenderer>(g);
			return Add<T>(g);
		}

		/// <summary>Makes and registers every prefab.</summary>
		internal static void Register() {
			// Board pieces (MapManager's inspector fields)
			GameObject h = Prefab("Hex");
			hex = Add<Hex>(h);
			Add<Collider>(h);
			Model(h.transform);
			Make<LineRenderer>("Outline", h.transform);
			HexDebug debug = Make<HexDebug>("HexDebug", h.transform);
			Make<TextMesh>("Text", debug.transform);
			Model(debug.transform, "DebugArrow");
			Model(debug.transform, "DebugHex");

			GameObject u = Prefab("Unit");
			unit = Add<Unit>(u);
			Add<PhotonView>(u);
			Add<Collider>(u);
			Add<SoapboxManager>(u);
			Model(u.transform);

			GameObject z = Prefab("Zone");
			zone = Add<Zone>(z);
			Model(z.transform).sharedMaterial = new Material { color = new Color(1, 1, 1, .5f) };

			// Lines drawn on the board (loaded by the pools)
			Line<MovePath>("MovePath");
			Line<AttackArc>("AttackArc");
			Line<PerimeterLine>("PerimeterLine");

			// Loaded by ScreenFader when no scene has one
			GameObject f = Prefab("ScreenFader");
			Add<RectTransform>(f);
			Add<CanvasGroup>(f);
			Add<Text>(f);
			Add<ScreenFader>(f);

			// A unit card of the requisition and deployment lists
			GameObject t = Prefab("UnitToken");
			Add<RectTransform>(t);
			Add<Image>(t);
			Add<Button>(t);
			unitToken = Add<UnitToken>(t);
			Set(unitToken, "icon", Image(t.transform, "Icon"));
			Set(unitToken, "cross", Image(t.transform, "Cross"));
			Set(unitToken, "cost", Text(t.transform, "Cost"));
			Set(unitToken, "limit", Text(t.transform, "Limit"));
			Set(unitToken, "footBack", new Sprite { name = "FootBack" });
			Set(unitToken, "vehicleBack", new Sprite { name = "VehicleBack" });

			// A row of the map list
			GameObject m = Prefab("UIMapInfo");
			Add<RectTransform>(m);
			Add<Image>(m);
			Button mb = Add<Button>(m);
			uiMapInfo = Add<UIMapInfo>(m);
			Wire(mb, uiMapInfo, "Select");
			Set(uiMapInfo, "mapName", Text(m.transform, "MapName"));
			Set(uiMapInfo, "creator", Text(m.transform, "Creator"));
			Set(uiMapInfo, "date", Text(m.transform, "Date"));
			Set(uiMapInfo, "preview", UI("Preview", m.transform).AddComponent<RawImage>());
			Set(uiMapInfo, "steam", Image(m.transform, "Steam"));
			Set(uiMapInfo, "logo", Image(m.transform, "Logo"));

			// Floating UI (CanvasManager's fields)
			GameObject fu = Prefab("FloatingUnitUI");
			Add<RectTransform>(fu);
			floatingUnitUI = Add<FloatingUnitUI>(fu);
			Image(fu.transform, "Badge");
			Text(fu.transform, "HP");

			GameObject fd = Prefab("FloatingDamageNumber2d");
			Add<RectTransform>(fd);
			floatingDamageNumber = Add<FloatingDamageNumber2d>(fd);
			Text(fd.transform, "Number");

			// The campaign map's pin ping (PinPingPool) and a friend row of the multiplayer tab (SteamFriendList)
			GameObject pp = Prefab("PinPing");
			Add<RectTransform>(pp);
			Add<CanvasGroup>(pp);
			Add<Image>(pp);
			pinPing = Add<PinPing>(pp);

			GameObject sf = Prefab("SteamFriendButton");
			Add<RectTransform>(sf);
			Add<Text>(sf);
			Add<Button>(sf);
			steamFriendButton = Add<SteamFriendButton>(sf);

			// Commander art (CommanderStats.ArtPrefab)
			foreach (string team in new[] { "Blue", "Red" }) {
				GameObject c = Prefab("CommanderArt-" + team);
				Add<Animator>(c);
				Model(c.transform);
			}

			// Unit art, projectile and effects, for UnitStats' BlueArt, RedArt, ProjectilePrefab and MuzzleSparkler
			foreach (string name in new[] { "Infantry", "Artillery", "LightTank", "ATGun" }) {
				GameObject a = Prefab("UnitArt-" + name);
				Add<Animator>(a);
				Add<AnimEventMessenger>(a);
				Model(a.transform);
				Make<Muzzle>("Muzzle", a.transform);
				if (name == "Infantry") Obj("Pistol", a.transform, false);
				if (name == "LightTank") {
					Add<VehicleRumble>(a);
					TimedEffectEmitter exhaust = Make<TimedEffectEmitter>("Exhaust", a.transform);
					Set(exhaust, "sparklerAgent", "Sparkler-Exhaust");
					Set(exhaust, "minDelay", 3f);
					Set(exhaust, "maxDelay", 6f);
				}
			}
			GameObject shell = Prefab("Projectile-Shell");
			Add<Projectile>(shell);
			Model(shell.transform);
			foreach (string name in new[] { "Sparkler-Muzzle", "Sparkler-Exhaust", "Sparkler-Damage", "Sparkler-Kill" }) {
				GameObject s = Prefab(name);
				Add<ParticleSystem>(s);
				if (name == "Sparkler-Damage") Add<DamageEffect>(s);
				if (name == "Sparkler-Kill") Add<KillEffect>(s);
			}
			GameObject ex = Prefab("Exclamation");
			Add<ExclamationEffect>(ex);
			Model(ex.transform);
		}
	}
}
