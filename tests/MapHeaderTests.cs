// The map header reader (LoadAllMaps.LoadMapFile) and the map list built from the map folders.
using System;
using System.IO;
using System.Linq;
using Strategy.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("engine")]
public class MapHeaderTests : EngineTest {
	/// <summary>
	/// Each test points the data folder at its own temp folder, so relative paths such as
	/// Maps/a.map, once written under temp, are the paths that LoadMapFile reads and that the map
	/// list scans.
	/// </summary>
	public MapHeaderTests() => UseDataPath(temp);

	/// <summary>Writes a map file under the data folder: version, name, creator, time, then the rest.</summary>
	internal static string WriteMap(string dataPath, string relativePath, byte version, Action<BinaryWriter> rest = null) {
		string full = Path.Combine(dataPath, relativePath);
		Directory.CreateDirectory(Path.GetDirectoryName(full));
		// The using declaration closes the file when WriteMap returns, so the header is fully
		// flushed before any loader opens it.
		using var w = new BinaryWriter(File.Create(full));
		// Header layout: a version byte, then name and creator as length-prefixed BinaryWriter
		// strings, then a 4-byte int that comes back as unixTime, then whatever rest appends for
		// the version.
		w.Write(version);
		w.Write("Ridge");
		w.Write("Ann");
		w.Write(1600000000);
		rest?.Invoke(w);
		// The relative path is returned so a test can hand it straight to LoadMapFile, which keeps
		// it as the map's path.
		return relativePath;
	}

	/// <summary>
	/// The preview is a declared size int followed by a run of zero bytes. The two counts are
	/// separate so that a header can claim more bytes than it holds: Preview(8, 8) writes 4 + 8 =
	/// 12 consistent bytes, while Preview(5000, 10) claims 5000 and leaves 10.
	/// </summary>
	static Action<BinaryWriter> Preview(int size, int bytes) => w => { w.Write(size); w.Write(new byte[bytes]); };

	[Fact]
	public void Version1_ReadsNameCreatorAndTimeOnly() {
		// A version 1 header stops after the time. The preview stays null and reqPoints keeps its
		// -1 marker, while the type comes from the argument.
		MapInfo m = LoadAllMaps.LoadMapFile(WriteMap(temp, "Maps/a.map", 1), MapType.custom);
		Assert.Equal(("Ridge", "Ann", 1600000000, "Maps/a.map", MapType.custom), (m.name, m.creator, m.unixTime, m.path, m.type));
		Assert.Null(m.preview);
		Assert.Equal(-1, m.reqPoints);
	}

	[Fact]
	public void Version2_AddsAPointFilteredPreview() {
		// Version 2 reads the 8-byte preview into a texture with point filtering, but still has no
		// requisition points.
		MapInfo m = LoadAllMaps.LoadMapFile(WriteMap(temp, "Maps/a.map", 2, Preview(8, 8)), MapType.custom);
		Assert.Equal(("Ridge", MapType.custom), (m.name, m.type));
		Assert.NotNull(m.preview);
		Assert.Equal(FilterMode.Point, m.preview.filterMode);
		Assert.Equal(-1, m.reqPoints);
	}

	[Theory]
	[InlineData(3)]
	[InlineData(4)]
	public void Versions3And4_ReadRequisitionPointsAfterThePreview(byte version) {
		// For versions 3 and 4 the points int follows the 6-byte preview, so reqPoints is 12. The
		// type is whatever the caller passes, here included.
		MapInfo m = LoadAllMaps.LoadMapFile(WriteMap(temp, "Maps/a.map", version, w => { Preview(6, 6)(w); w.Write(12); }), MapType.included);
		Assert.Equal(("Ridge", "Ann", 12, MapType.included), (m.name, m.creator, m.reqPoints, m.type));
		Assert.NotNull(m.preview);
	}

	[Fact]
	public void UnknownVersion_GivesNull() {
		// Version 5 is beyond every version handled, so the reader gives up with null and logs the
		// reason.
		Assert.Null(LoadAllMaps.LoadMapFile(WriteMap(temp, "Maps/a.map", 5), MapType.custom));
		Assert.True(Logged("unknown version"));
	}

	[Fact]
	public void PreviewSizePastTheFileEnd_IsRejected() {
		// Without the check, a version 2 header would read the 10 bytes left as the preview and pass as whole.
		Assert.Null(LoadAllMaps.LoadMapFile(WriteMap(temp, "Maps/a.map", 2, Preview(5000, 10)), MapType.custom));
		// The logged text ties the null to the corruption check rather than to the unknown-version
		// path.
		Assert.True(Logged("data may be corrupt"));
	}

	[Theory]
	[InlineData("Maps/a.map.meta")]
	[InlineData("Maps/notes.txt")]
	public void NonMapFiles_AreSkippedUnread(string path) {
		// Neither path is written to disk. A .meta sidecar and a .txt file both give null, not a
		// MapInfo.
		Assert.Null(LoadAllMaps.LoadMapFile(path, MapType.custom));
	}

	[Fact]
	public void MapList_ShowsTheMapsOfTheShownTypes() {
		// Three maps sit at three depths: one directly under Maps, one under Maps/Custom and one
		// under Maps/Included. An empty Preview(0, 0) lets versions 3 and 4 reach their points
		// field. The notes and .meta files written next must not become rows.
		WriteMap(temp, "Maps/a.map", 3, w => { Preview(0, 0)(w); w.Write(10); });
		WriteMap(temp, "Maps/Custom/b.map", 1);
		WriteMap(temp, "Maps/Included/c.map", 4, w => { Preview(0, 0)(w); w.Write(10); });
		File.WriteAllText(Path.Combine(temp, "Maps/notes.txt"), "not a map");
		File.WriteAllText(Path.Combine(temp, "Maps/Included/c.map.meta"), "meta");

		// The row prefab's UIMapInfo fields are filled by name with child objects of the same
		// names. Creators finds the creator text again through its child name "creator".
		GameObject row = GameObject.CreatePrefab("MapRow");
		UIMapInfo rowInfo = row.AddComponent<UIMapInfo>();
		foreach (string f in new[] { "mapName", "creator", "date" }) Set(rowInfo, f, Make<Text>(f, row.transform));
		Set(rowInfo, "preview", Make<RawImage>("preview", row.transform));
		Set(rowInfo, "steam", Make<Image>("steam", row.transform));
		Set(rowInfo, "logo", Make<Image>("logo", row.transform));
		Transform content = new GameObject("Content").transform;
		// The list is built inactive so that its prefab and parent fields are set before its
		// enable logic runs.
		GameObject list = Inactive("MapList", typeof(LoadAllMaps));
		Set(list.GetComponent<LoadAllMaps>(), "uiMapPrefab", rowInfo);
		Set(list.GetComponent<LoadAllMaps>(), "contentParent", content);
		// The creator texts are sorted so the assertions do not depend on the order in which rows
		// were created.
		string[] Creators() => content.GetComponentsInChildren<UIMapInfo>().Select(r => r.transform.Find("creator").GetComponent<Text>().text).OrderBy(s => s).ToArray();
		try {
			list.SetActive(true);
			Host.Frame();
			// The included map shows "Included Map" in place of its creator. The other two maps
			// show "Last saved by" and the creator, so a map directly under Maps is listed
			// alongside the Custom one.
			Assert.Equal(new[] { "Included Map", "Last saved by Ann", "Last saved by Ann" }, Creators());

			// includedShown is static, which is why the finally block puts it back for the other
			// tests in the collection.
			MapTypeToggle.includedShown = false;
			// ReadAllMaps is called again after the flag changes, and the rows are read only after
			// a frame has run.
			list.GetComponent<LoadAllMaps>().ReadAllMaps();
			Host.Frame();
			Assert.Equal(new[] { "Last saved by Ann", "Last saved by Ann" }, Creators());
		} finally {
			MapTypeToggle.includedShown = true;
		}
	}
}
