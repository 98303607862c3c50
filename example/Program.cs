// The console program that plays Unity's part: `dotnet run --project example -- SCENE [ARG]` registers the scenes
// and prefabs, loads SCENE, then runs the commands read from standard input, one a line (see Commands.cs).
using System;

namespace Example {
	public static class Program {
		public static int Main(string[] args) {
			Setup();
			if (args.Length > 0) Commands.Run("scene " + string.Join(" ", args), Console.Out);
			for (string line; (line = Console.ReadLine()) != null;) Commands.Run(line, Console.Out);
			return 0;
		}

		/// <summary>Registers every prefab and scene with the Unity stand-in (again after Host.Reset).</summary>
		public static void Setup() {
			Prefabs.Register();
			OptionsCanvas.Register();
			SceneMenus.Register();
			SceneGame.Register();
			SceneMapEditor.Register();
		}
	}
}
