// Base of the tests that play the game through its scenes as example/ builds them, driven by example/'s typed
// commands on a copy of the game's data (so map files made or deleted by a test leave the checkout alone).
using System.IO;
using Example;
using Strategy;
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
		Program.Setup();
	}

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
