using System.IO;
using UnityEngine;
namespace Strategy.UI {
/// <summary>
/// A map file's header as listed in the map select screen; path is relative to the data folder, or
/// to the Workshop item's folder for a workshop map.
/// </summary>
internal class MapInfo {
	/// <summary>
	/// The folder holding every subscribed Workshop item's folder, set when they are listed.
	/// </summary>
	internal static string workshopPath;
	internal string name;
	internal string creator;
	internal int unixTime;
	internal string path;
	internal MapType type;
	internal ulong workshopId;
	internal Texture2D preview;
	/// <summary>
	/// Requisition points; -1 when the map sets none.
	/// </summary>
	internal int reqPoints = -1;
	internal string fileName => Path.GetFileName(path);
	internal string fullPath => type == MapType.workshop
		? Path.Combine(workshopPath ?? string.Empty, workshopId.ToString(), path)
		: Path.Combine(Application.dataPath, path);
}
}
