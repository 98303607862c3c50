// Base of the tests that play the game through its scenes as example/ builds them, driven by example/'s typed
// commands on a copy of the game's data (so map files made or deleted by a test leave the checkout alone).
using System.IO;
using System.Linq;
using System.Reflection;
using Example;
using Strategy;
using Strategy.UI;
using UnityEngine.SceneManagement;
using Xunit;

public abstract class SceneTest : EngineTest {
	protected readonly string data;

	protected SceneTest() {
		data = Path.Combine(temp, "data");
		foreach (string dir in new[] { "Resources", "Maps" })
			Copy(Path.Combine(BoardWorld.Src(), dir), Path.Combine(data, dir));
		UseDataPath(data);
		MapManager.selectedMap = null;
		MapManager.activeMission = null;
		// Statics that outlive the engine reset: the fader's instance (a destroyed one swallows every fade, and so every
		// scene change), an earlier match's players and board, and the map list's type toggles
		typeof(SolriVia.ScreenFader).GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
		BoardWorld.Clear();
		MapTypeToggle.includedShown = MapTypeToggle.customShown = MapTypeToggle.workshopShown = true;
		Program.Setup();
	}

	public override void Dispose() {
		BoardWorld.Clear();
		base.Dispose();
	}

	protected static string Scene => SceneManager.GetActiveScene().name;
	/// <summary>The line of the output that starts with start, trimmed ("" when none).</summary>
	protected static string Line(string output, string start) => output.Split('\n').Select(l => l.Trim()).FirstOrDefault(l => l.StartsWith(start)) ?? "";

	static void Copy(string from, string to) {
		Directory.CreateDirectory(to);
		foreach (string f in Directory.GetFiles(from)) File.Copy(f, Path.Combine(to, Path.GetFileName(f)));
		foreach (string d in Directory.GetDirectories(from)) Copy(d, Path.Combine(to, Path.GetFileName(d)));
	}

	/// <summary>Runs command lines as typed into the program; a command it reports as failed fails the test. Returns
	/// what the commands printed.</summary>
	protected static string Run(params string[] lines) {
		var output = new StringWriter();
		var error = new StringWriter();
		foreach (string line in lines)
			Assert.True(Commands.Run(line, output, error), $"'{line}': {error}");
		return output.ToString();
	}
}
