// The "MapEditor" scene, built in code as the scene file would hold it: the editor, the board that opens
// MapManager.selectedMap (or a new random map when HexGenerator.randomMap is set), the camera and a way back.
using Strategy;
using Strategy.MapEdit;
using Strategy.UI.Options;
using UnityEngine;
using UnityEngine.UI;
using static Example.Build;

namespace Example {
	static class SceneMapEditor {
		internal static void Register() => UnityEngine.SceneManagement.SceneManager.Register("MapEditor", Build);

		static void Build() {
			Add<MapEditor>(Obj("MapEditor"));
			SceneGame.Board();
			SceneGame.World("event:/Music/Editor");
			RectTransform hud = SceneGame.HudCanvas("Canvas");
			Add<Strategy.UI.UIMapNameDisplay>(Text(hud, "MapName").gameObject);
			Button exit = Button(hud, "ExitButton", null, "Exit");
			Add<ExitGameButton>(exit.gameObject);
			Add<OpenOptionsMenu>(Button(hud, "OptionsButton", null, "Options").gameObject);
		}
	}
}
