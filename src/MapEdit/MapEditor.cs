using System;
using System.IO;
using UnityEngine;
namespace Strategy.MapEdit {
/// <summary>
/// The map editor scene's controller.
/// </summary>
public class MapEditor : MonoBehaviour {
	/// <summary>
	/// True while an editor is enabled, so other scripts can tell they run inside the editor.
	/// </summary>
	internal static bool live { get; private set; }
	/// <summary>
	/// The map's units belong to players, so the editor makes two while it is open.
	/// </summary>
	private void OnEnable() {
		live = true;
		if (Player.players.Count == 0)
			Player.InitZeroPlayer();
	}
	private void OnDisable() {
		live = false;
		Player.TerminateGame();
	}
	/// <summary>
	/// Seconds since 1970 (UTC) as local time.
	/// </summary>
	internal static DateTime UnixToDateTime(int unixTime) {
		return DateTimeOffset.FromUnixTimeSeconds(unixTime).LocalDateTime;
	}
	/// <summary>
	/// A .map file name in Maps/Custom under the data folder that no file uses yet, e.g.
	/// ".../Maps/Custom/Map 2.map"; the folder is made if missing.
	/// </summary>
	internal static string GetNewFullPath() {
		string dir = Directory.CreateDirectory(Path.Combine(Application.dataPath, "Maps", "Custom")).FullName;
		for (int i = 1; ; i++) {
			string path = Path.Combine(dir, $"Map {i}.map");
			if (!File.Exists(path))
				return path;
		}
	}
}
}
